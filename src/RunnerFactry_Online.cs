/*
 * Spawns the local player's runner over Photon in the lane that matches its place in the join
 * list, then hooks it to the push button and mouse input. The lane index picks a fixed spawn point
 * from the 2-player or 6-player table according to the race type. Get_MyCharacter later returns
 * the spawned object to other services.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using System;

public class RunnerFactry_Online : MonoBehaviour, ICharacterFactory
{
    [SerializeField] Canvas[] Canvas_2PLayer = new Canvas[2];

    [SerializeField] Canvas[] Canvas_6Player = new Canvas[6];

    [SerializeField] GameObject[] Heartrate_Module_2P = new GameObject[2];

    [SerializeField] GameObject[] Heartrate_Module_6P = new GameObject[6];

    [SerializeField] private AudioSource audioSource;

    [SerializeField] private AudioClip audioClip;

    /// <summary>
    /// 2人での自分の生成場所
    /// </summary>
    private Vector3[] GenerationPoint_2P { get; }
            = { new Vector3(-46f, 0.4f, -68.2f),
             new Vector3(-46f, 0.4f, -90.7f)
    };

    /// <summary>
    /// 6人での自分の生成場所
    /// </summary>
    private Vector3[] GenerationPoint_6P { get; }
            = { new Vector3(-46.0f, 0.3f, -56.7f),
            new Vector3(-46.0f, 0.3f, -64.7f),
            new Vector3(-46.0f, 0.3f, -72.7f),
            new Vector3(-46.0f, 0.3f, -80.7f),
            new Vector3(-46.0f, 0.3f, -88.7f),
            new Vector3(-46.0f, 0.3f, -96.7f)
    };

    private GameObject my_Character;

    public void GenerationCharacter(RaceType raceType)
    {
        RunnerPushButton runnerPushButton = FindObjectOfType<RunnerPushButton>();

        // -1 means the local player is not in the join list; then nothing is spawned and
        // Get_MyCharacter keeps returning null.
        int lan_num = Array.IndexOf(FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerList(), PhotonNetwork.LocalPlayer);

        if (lan_num < 0) { return; }

        // PhotonNetwork.Instantiate creates the runner on every client, with this client as its
        // owner.
        var my_character = PhotonNetwork.Instantiate("Character/" + OptionUI.Object, Get_GenerationPoint(raceType, lan_num), Quaternion.identity);
        
        this.my_Character = my_character;

        runnerPushButton.RunApplication = my_character.GetComponent<RunApplicationService>();
        FindObjectOfType<MouseMove.RunGame_MouseMoveAction>().Setup(my_character.GetComponent<RunApplicationService>());
    }
    private Vector3 Get_GenerationPoint(RaceType raceType, int lane_num)
    {
        switch (raceType)
        {
            // lane_num must be 0 or 1 here, and 0 to 5 for six lanes; lane 3 in a six-lane race
            // spawns at (-46, 0.3, -80.7), and any other race type spawns at the world origin.
            case (RaceType.Lane_2P):
                {
                    return GenerationPoint_2P[lane_num];
                }
            case (RaceType.Lane_6P):
                {
                    return GenerationPoint_6P[lane_num];
                }
            default:
                {
                    return Vector3.zero;
                }
        }

    }

    public GameObject Get_MyCharacter()
    {
        return this.my_Character;
    }
}
