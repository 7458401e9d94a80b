/*
 * Runs the online race lobby, and only when TitleUI.network is "Online". The room name picks a
 * two-lane or six-lane course. Pressing OK sets the local player's IsSetupOK custom property to
 * true. Photon then delivers that change to every client through OnPlayerPropertiesUpdate. Each
 * client counts its joined players who are ready, and when all are, it starts the game locally:
 * countdown, runner spawn, lane setup and heart-rate setup. It also records the starting members.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;
using Countdown;
using TMPro;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class OnlineRaceGameApplicationService : MonoBehaviourPunCallbacks
{
    [SerializeField]
    GameObject List_JoinPlayer = default;
    [SerializeField]
    GameObject Display_PlayerCount = default;
    [SerializeField]
    GameObject Course_2P = default;
    [SerializeField]
    GameObject Course_6P = default;

    [SerializeField]
    Canvas StartCanvas = default;
    [SerializeField]
    Button OK_Button = default;
    [SerializeField]
    TextMeshProUGUI Text_StageNumber = default;

    CountDown countdown;
    JoinPlayerDate joinPlayerDate;

    void Start()
    {
        if (TitleUI.network != "Online")
        {
            return;
        }

        joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
        SetupUI();

        OK_Button.onClick.AddListener(() =>
        {
            ReadyOK_ButtonEvent();

        });

        // The stage number is an offline-only label, so it is hidden online.
        Text_StageNumber.enabled = false;

    }
    void SetupUI()
    {
        // The course follows the room name. For RaceType.None no case matches and both courses
        // keep their scene state.
        switch (Get_ThisRaceType())
        {
            case RaceType.Lane_2P:
                Course_2P.SetActive(true);
                Course_6P.SetActive(false);
                break;

            case RaceType.Lane_6P:
                Course_2P.SetActive(false);
                Course_6P.SetActive(true);
                break;
        }
        List_JoinPlayer.SetActive(true);
        Display_PlayerCount.SetActive(true);
    }


    void ReadyOK_ButtonEvent()
    {
        // The OK button is hidden after one press, so the ready flag is sent once per player.
        OK_Button.gameObject.SetActive(false);
        PlayerPropaty_IsSetupOK.Set(PhotonNetwork.LocalPlayer, true);
 
    }

    void GameStart()
    {
        StartCanvas.enabled = false;
        CountDownStart();
        FindObjectOfType<RunnerFactry_Online>().GenerationCharacter(Get_ThisRaceType());
        FindObjectOfType<RaceGameUISetup>().LaneSetup();
        FindObjectOfType<HeartrateApplicationService>().Setup();
    }
    void CountDownStart()
    {
        countdown = FindObjectOfType<CountDown>();
        countdown.CountStart();
    }
    /// <summary>
    /// Runs on every client for every property change of any player. Keys other than IsSetupOK are
    /// skipped.
    /// </summary>
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {

        foreach (var key in changedProps.Keys)
        {
            if ((string)key != PlayerPropaty_IsSetupOK.Key)
            {
                continue;
            }

            // Readiness is counted over the joined player list, not over all players in the room.
            // Example: 3 joined players, 2 ready → no start; when the third sets the flag, the
            // count hits 3 and GameStart runs.
            Player[] joinPlayers = joinPlayerDate.Get_JoinPlayerList();
            int isOKPlayerCount = 0;

            foreach (Player player in joinPlayers)
            {
                if (PlayerPropaty_IsSetupOK.Value(player))
                {
                    isOKPlayerCount++;
                }
            }
            if (isOKPlayerCount == joinPlayers.Length)
            {
                GameStart();
                // The list is read again here, so the end service gets the players as they stand
                // at start.
                FindObjectOfType<RaceGameEndService_Online>().Set_StartMember(joinPlayerDate.Get_JoinPlayerList());
            }

        }
    }

    //ルームのタイプ取得
    RaceType Get_ThisRaceType()
    {
        // Rooms 1–3 are two-lane races and rooms 4–6 are six-lane races. Any other name maps to
        // None.
        switch (PhotonNetwork.CurrentRoom.Name)
        {
            case "Room1":
            case "Room2":
            case "Room3":
                return RaceType.Lane_2P;
            case "Room4":
            case "Room5":
            case "Room6":
                return RaceType.Lane_6P;
            default:
                return RaceType.None;
        }

    }

}
