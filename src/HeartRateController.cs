/*
 * Turns serial messages of the form "player,bpm" into heart-rate UI updates and a sound. Start
 * subscribes to SerialHandler, and SetUI must have supplied the HeartrateUI and SoundPlayer before
 * data arrives. Online, only the owner of this PhotonView acts and sends the BPM to every client
 * by RPC; offline, only messages whose first field matches PlayerNumber are used.
 */
using System;
using Photon.Pun;
using UnityEngine;
using Photon.Realtime;

public class HeartRateController : MonoBehaviour
{
    private SerialHandler serialHandler;
    private int playerNumber;

    private HeartrateUI heartrateUI;
    private SoundPlayer soundPlayer;
    private LinePainter linePainter;

    //Online用
    private PhotonView photonView;

    public int PlayerNumber
    {
        set { playerNumber = value; }
    }

    public LinePainter GetLinePainter => linePainter;


    private void Start()
    {
        serialHandler = FindObjectOfType<SerialHandler>();
        serialHandler.OnDataReceived += OndatadRecived;

        linePainter = GetComponent<LinePainter>();
        photonView = GetComponent<PhotonView>();
    }

    public void SetUI(HeartrateUI heartrate_ui, SoundPlayer sound_player)
    {
        if (heartrate_ui == null)
        {
            Debug.LogError("heartrateUI is null");
        }

        if (sound_player == null)
        {
            Debug.LogError("sound_player is null");
        }

        heartrateUI = heartrate_ui;
        soundPlayer = sound_player;
    }

    /// <summary>
    /// Any failure, such as a short or unparsable message or a missing UI, is logged as a warning
    /// and that message is dropped.
    /// </summary>
    private void OndatadRecived(string message)
    {
        try
        {
            HeartRateAction(message);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
    }

    private void HeartRateAction(string message)
    {
        var data = message.Split(",");

        if (TitleUI.network == "Online")
        {
            if (photonView.IsMine == false) return;
            heartrateUI.photonView.RPC("Set_BPMValue", RpcTarget.All, float.Parse(data[1]));
            Debug.Log("ここには来てる？");
            heartrateUI.HeartMove();
            soundPlayer.Play();
        }
        else
        {
            // For example, with PlayerNumber 2, "2,78" sets 78 BPM and "1,80" is ignored; online
            // the first field is not checked.
            if (data[0] != playerNumber.ToString()) return;
            heartrateUI.Set_BPMValue(float.Parse(data[1]));
            heartrateUI.HeartMove();
            soundPlayer.Play();
        }
    }
}
