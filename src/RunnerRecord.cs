/*
 * An immutable pairing of a Photon player with the play time at which that player finished.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class RunnerRecord
{
    public Player Runnner { get; }

    public float playTime { get; }

    public RunnerRecord(Player runner, float time)
    {
        this.Runnner = runner;
        this.playTime = time;
    }
}
