/*
 * Drives the online pre-game lobby for the race scene ("Game") and the tug-of-war scene
 * ("Tug_of_War"). Start picks a room capacity from the room name. Update refreshes the
 * joined-count and start-count texts each frame and calls StartButton once when PhotonManager's
 * startCount falls below zero. In StartButton the master client sends the StartGame RPC to
 * everyone, while every client spawns its own networked character in the lane or team slot given
 * by its join index, wires its heart-rate panel and hides unused panels for all. The OK button
 * appears through ActiveOKButton, only for players whose property is "Player".
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGameFree;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using Countdown;
using TMPro;
using UnityEngine.UI;
using System.Linq;

public class GameStartUI : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Save key for the chosen character prefab name, loaded in Start.
    /// </summary>
    private const string charaSave = "Chara";

    /// <summary>
    /// GameUIスクリプト
    /// </summary>
    [SerializeField] GameUI gameUI;
    [SerializeField] GameManager gameManager;
    [SerializeField] PhotonManager photonMG;
    /// <summary>
    /// プレイヤー配置用
    /// </summary>
    [SerializeField] PhotonView _photonView = default;

    [SerializeField] CountDown countDown;
    [SerializeField] TugOfWarUI tugOfWarUI;

    [SerializeField] GameObject[] Heaertrate_Module_2P = new GameObject[2];
    [SerializeField] GameObject[] Heartrate_Module_6P = new GameObject[6];
    [SerializeField] GameObject[] A_Heartrate_Module = new GameObject[5];
    [SerializeField] GameObject[] B_Heartrate_Module = new GameObject[5];
    [SerializeField] Canvas[] PlayerCanvas = new Canvas[2];
    [SerializeField] Canvas[] Canvas_6Player = new Canvas[6];

    private TeamManager teamManager;
    /// <summary>
    /// Snapshot of the joined players taken when StartGame arrives; being static, it outlives this
    /// component.
    /// </summary>
    public static List<Player> players_StartState = new List<Player>();
    /// <summary>
    /// スタートカウントによる開始を済ませたか
    /// </summary>
    private bool isCountStarted;
    /// <summary>
    /// プレイヤー数表示用
    /// </summary>
    [SerializeField] private TextMeshProUGUI roomNumText = default;
    /// <summary>
    /// Startカウント表示用
    /// </summary>
    [SerializeField] private TextMeshProUGUI startCountText = default;
    /// <summary>
    /// 制限時間表示用
    /// </summary>
    [SerializeField] TextMeshProUGUI LimitTimeText;
    /// <summary>
    /// ステップ数表示用
    /// </summary>
    [SerializeField] TextMeshProUGUI StepsText;

    [SerializeField] TextMeshProUGUI ATeamListText;
    [SerializeField] TextMeshProUGUI BTeamListText;
    [SerializeField] GameObject AttentionDialog_SlectingTeam;

    /// <summary>
    /// 制限時間表示オブジェクト
    /// </summary>
    [SerializeField] GameObject[] limitTimeObjects;
    /// <summary>
    /// ステップ数表示オブジェクト
    /// </summary>
    [SerializeField] GameObject[] stepsObjects;
    /// <summary>
    /// 参加OKボタンオブジェクト
    /// </summary>
    [SerializeField] GameObject okButton;
    /// <summary>
    /// プッシュボタン表示用オブジェクト
    /// </summary>
    [SerializeField] GameObject pushButton;
    /// <summary>
    /// Aチームボタンオブジェクト
    /// </summary>
    [SerializeField] GameObject AButton;
    /// <summary>
    /// Bチームボタンオブジェクト
    /// </summary>
    [SerializeField] GameObject BButton;
    /// <summary>
    /// 制限時間テキストオブジェクト
    /// </summary>
    [SerializeField] GameObject limitTimeText;
    /// <summary>
    /// 観戦テキスト用オブジェクト
    /// </summary>
    [SerializeField] GameObject wachingGameText;

    /// <summary>
    /// 自身のレーンオブジェクト2P
    /// </summary>
    [SerializeField] GameObject myLaneFloorObject2P;
    /// <summary>
    /// 自身のレーンオブジェクト6P
    /// </summary>
    [SerializeField] GameObject myLaneFloorObject6P;
    /// <summary>
    /// レーンに表示するテキスト2P
    /// </summary>
    [SerializeField] GameObject myLaneTextObject2P;
    /// <summary>
    /// レーンに表示するテキスト6P
    /// </summary>
    [SerializeField] GameObject myLaneTextObject6P;

    [SerializeField] GameObject myNameTextCanvas;

    [SerializeField] GameObject PointImgae_Prefab;

    [SerializeField] AudioClip Heartrate_SE;
    [SerializeField] AudioSource heartrate_Audio;

    /// <summary>
    /// 6player転落地点
    /// </summary>
    float[] obj_z_Coordinate6P = new float[]{-56.7f, -64.7f, -72.7f, -80.7f, -88.7f, -96.7f };
    /// <summary>
    /// 2player転落地点
    /// </summary>
    float[] obj_z_Coordinate2P = new float[] { -68.2f, -90.7f };

    /// <summary>
    /// Lane marker depth for each 6-player slot, indexed by the same join number as
    /// obj_z_Coordinate6P.
    /// </summary>
    float[] myLane_z_Coordinate6P = new float[] { -2.277f, -2.63f, -2.983f, -3.33f, -3.685f, -4.02f };
    /// <summary>
    /// Lane marker depths for the two 2-player lanes, indexed like obj_z_Coordinate2P.
    /// </summary>
    float[] myLane_z_Coordinate2P = new float[] { -2.648f, -3.74f };


    /// <summary>
    /// Team A slots sit at negative x and team B at mirrored positive x, five per team, indexed by
    /// team member number; for example A slot 2 spawns at x -45.
    /// </summary>
    float[] AteamX_Coordinate = new float[] { -15, -30, -45, -60, -75 };
    float[] BteamX_Coordinate = new float[] { 15, 30, 45, 60, 75 };
    [SerializeField] Button[] TeamSelectButtons;
    /// <summary>
    /// プレイヤー情報管理用
    /// </summary>
    JoinPlayerDate joinPlayerDate;
    /// <summary>
    /// プレイ時間キーパー
    /// </summary>
    PlayTimeKepper timeKepper;
    /// <summary>
    /// ステップ設定用スクリプト呼び出し用
    /// </summary>
    StepPropaty stepPropaty;
    /// <summary>
    /// ステップ数
    /// </summary>
    int steps;

    /// <summary>
    /// Shown as the denominator of the joined-count text; stays 0 offline because Start returns
    /// before setting it.
    /// </summary>
    int roomMaxPlayer;//チーム対戦の最大人数

    /// <summary>
    /// SE用オーディオソース
    /// </summary>
    [SerializeField]
    private AudioSource SE;
    /// <summary>
    /// ボタン音
    /// </summary>
    public AudioClip click;
    /// <summary>
    /// Custom player property key; "Player" marks a participant and StartButton writes "Watcher"
    /// for a team-battle player with no team.
    /// </summary>
    private const string player_Propaty = "Player_Propaty";
    /// <summary>
    /// Room property key read by Get_NowRoomPropaty.
    /// </summary>
    private const string InGame_Key = "InPlay";

    /// <summary>
    /// Looks up the scene singletons first, then loads the saved character name into
    /// OptionUI.Object (default "Ordinary"). The spawn methods use that name as the prefab path.
    /// </summary>
    private void Start()
    {
        teamManager = FindObjectOfType<TeamManager>();
        joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
        timeKepper = FindObjectOfType<PlayTimeKepper>();
        stepPropaty = FindObjectOfType<StepPropaty>();

        OptionUI.Object = SaveGame.Load<string>(charaSave,"Ordinary");

        // Offline the whole lobby canvas is hidden and the push button is shown at once; returning
        // here leaves roomMaxPlayer at 0.
        if (TitleUI.network == "Offline")//オフは自分のみを表示、ボタンをなくす
        {
            GetComponent<Canvas>().gameObject.SetActive(false);
            pushButton.SetActive(true);

            wachingGameText.SetActive(false);
            return;
        }
        else if (PhotonManager.roomName == "Room1" || PhotonManager.roomName == "Room2" || PhotonManager.roomName == "Room3")
        {
            // Room1 to Room3 hold 2 players, Room4 to Room6 hold 6, and any other room name is the
            // team battle with 10.
            roomMaxPlayer = 2;
        }
        else if (PhotonManager.roomName == "Room4" || PhotonManager.roomName == "Room5" || PhotonManager.roomName == "Room6")
        {
            roomMaxPlayer = 6;
        }
        else
        {
            roomMaxPlayer = 10;
        }
    }

    /// <summary>
    /// For spectators: hides the OK button and every team-select button, so they cannot confirm or
    /// pick a side.
    /// </summary>
    public void Display_TugOfWarWatcher()
    {
        //観戦モードでは操作できないようにする
        okButton.SetActive(false);
        TeamSelectButtons.ToList().ForEach(a => a.gameObject.SetActive(false));
    }

    /// <summary>
    /// キーボードの「０」を押した場合は、OKボタンを表示する
    /// </summary>
    private void ActiveOKButton()
    {
        // Only a participant gets the button; a missing property reads as "" and is turned away
        // just like "Watcher".
        if(GetPlayerPropaty(PhotonNetwork.LocalPlayer) != "Player")
        {
            return;
        }

        okButton.SetActive(true);

        //制限時間とステップ数の決定をするのはGameSceneのみ
        if (SceneManager.GetActiveScene().name == "Game")
        {
            // In the race scene the limit-time and step controls are shown together with the OK
            // button.
            for (int i = 0; i < limitTimeObjects.Length; i++)
            {
                limitTimeObjects[i].SetActive(true);
            }
            for (int i = 0; i < stepsObjects.Length; i++)
            {
                stepsObjects[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // For example, 3 joined players in Room4 show "Player\n3/ 6".
        int num = joinPlayerDate.Get_JoinPlayerCount();
        Debug.Log(num);
        roomNumText.text = "Player\n" + num.ToString() + "/ " + roomMaxPlayer.ToString();
        // "F0" prints the count with no decimals, so 4.6 shows as 5.
        startCountText.text = photonMG.startCount.ToString("F0");

        //制限時間とステップ数の決定
        if (SceneManager.GetActiveScene().name == "Game")
        {
            // The step count comes from StepPropaty, whose value the master changes through the
            // step buttons.
            StepsText.text = "Steps\n" + stepPropaty.Get_StepCount();
            Debug.Log(stepPropaty.Get_StepCount());
        }

        //スタートカウントが経過したらゲームスタート（一度だけ）
        if (photonMG.startCount < 0 && isCountStarted == false)
        {
            // Set before StartButton so that later frames, where startCount is still negative, do
            // not spawn a second character.
            isCountStarted = true;
            StartButton();
        }


        // Pressing 0 reveals the OK button through the same participant check.
        if(Input.GetKeyDown(KeyCode.Alpha0))
        {
            ActiveOKButton();
        }

    }
    /// <summary>
    /// 参加ボタンを押したときに使う関数
    /// </summary>
    public void OKButton()
    {
        // In the race scene an OK press confirms setup at once. In tug of war an empty team string
        // opens the attention dialog instead and leaves the OK button visible. Other scenes ignore
        // the press.
        switch (SceneManager.GetActiveScene().name)
        {
            case "Game":
                FindObjectOfType<InGamePropatySetter>().SetupOK();
                okButton.SetActive(false);

                break;
            case "Tug_of_War":
                if(teamManager.Get_JoinTeam(PhotonNetwork.LocalPlayer) == "")
                {
                    AttentionDialog_SlectingTeam.SetActive(true);
                    break;
                }

                FindObjectOfType<InGamePropatySetter>().SetupOK();
                okButton.SetActive(false);

                break;
            default:
                break;
        }
    }
    /// <summary>
    /// スタートボタンを押したときに使う関数
    /// </summary>
    public void StartButton()
    {
        // Only the master sends StartGame, and AllViaServer delivers it to every client including
        // the master; the spawning below runs on each client that reaches this method.
        if (PhotonNetwork.IsMasterClient == true)
        {
            _photonView.RPC("StartGame", RpcTarget.AllViaServer);//ゲーム開始
        }

        //各項目の格納
        joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
        // The local player's index in this join list (from Get_Number) picks the lane below.
        Player[] JoinOKPlayerList = joinPlayerDate.Get_JoinPlayerList();

        // The return button is hidden from this point on.
        gameUI.ReturnButton_SetActive(false);

        #region "6人対戦"
        if (PhotonManager.roomName == "Room4" || PhotonManager.roomName == "Room5" || PhotonManager.roomName == "Room6")
        {
            gameUI.Set_StartingList(JoinOKPlayerList);

            // num is used as a zero-based index into the 6-lane arrays, so it must be 0 to 5.
            int num = joinPlayerDate.Get_Number(PhotonNetwork.LocalPlayer);
            CharaGen6P(num);

            // Hides panels for empty lanes on every client; with 4 joined players, for example,
            // slots 4 and 5 are turned off.
            for (int i = JoinOKPlayerList.Length; i < 6; i++)
            {
                Heartrate_Module_6P[i].GetComponent<HeartrateUI>().photonView.RPC("Is_Active", RpcTarget.All, false);
            }
        }
        #endregion

        #region"2人対戦"
        else if (PhotonManager.roomName == "Room1" || PhotonManager.roomName == "Room2" || PhotonManager.roomName == "Room3")
        {
            gameUI.Set_StartingList(JoinOKPlayerList);

            // num indexes the two-entry 2-lane arrays, so it must be 0 or 1.
            int num = joinPlayerDate.Get_Number(PhotonNetwork.LocalPlayer);
            CharaGen2P(num);
        }
        #endregion

        #region"チーム対戦"
        else
        {
            TeamManager teamManager = FindObjectOfType<TeamManager>();
            // A player outside both teams is marked "Watcher", which later keeps ActiveOKButton
            // from offering them the OK button.
            if(teamManager.Get_JoinTeam(PhotonNetwork.LocalPlayer) == "NoPlayer")
            {
                ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable()
                {
                    {player_Propaty ,"Watcher"}
                };

                PhotonNetwork.LocalPlayer.SetCustomProperties(table);
            }


            // Index within the local player's own team, used for the slot position and the
            // heart-rate panel.
            int num = teamManager.Get_Number(PhotonNetwork.LocalPlayer);
            CharaGenTugOfWar(num);

            // Per-team cap, separate from the roomMaxPlayer field; with 3 A members, for example,
            // A slots 3 and 4 are hidden.
            int roomMaxPlayer = 5;
            var player_A = teamManager.ATeam.Get_TeamMember();
            var player_B = teamManager.BTeam.Get_TeamMember();

            for (int i = player_A.Length; i < roomMaxPlayer; i++)
            {
                A_Heartrate_Module[i].GetComponent<HeartrateUI>().photonView.RPC("Is_Active", RpcTarget.All, false);
            }

            for (int i = player_B.Length; i < roomMaxPlayer; i++)
            {
                B_Heartrate_Module[i].GetComponent<HeartrateUI>().photonView.RPC("Is_Active", RpcTarget.All, false);
            }

            // The tug-of-war countdown is started by each client that runs StartButton.
            CountDown_TugOfWar countDown = FindObjectOfType<CountDown_TugOfWar>();
            countDown.CountStart();
        }
        #endregion
    }
    /// <summary>
    /// RPC that refreshes both teams' member name lists from TeamManager's current members.
    /// </summary>
    [PunRPC]
    private void Set_Name()
    {
        TeamMemberTextInterface teamMem = FindObjectOfType<TeamMemberTextInterface>();
        teamMem.Set_TeamMemberNameText(Team.Type.A, teamManager.ATeam.Get_TeamMember());
        teamMem.Set_TeamMemberNameText(Team.Type.B, teamManager.BTeam.Get_TeamMember());
    }


    #region "効果音・演出用"

    /// <summary>
    /// クリック音
    /// </summary>
    public void ClickSound()
    {
        // PlayOneShot lets the click overlap other sounds on the SE source.
        SE.PlayOneShot(click);
    }

    #endregion

    #region"キャラクター生成・動き制御ゾーン"
    /// <summary>
    /// Step changes are sent only to the master client's StepPropaty, so the master holds the
    /// single step count that each client reads in Update.
    /// </summary>
    public void StepsDownButton()
    {
        stepPropaty.photonView.RPC("Deduct_Step", PhotonNetwork.MasterClient);//RPCでマスターのPropatyをいじる
    }

    public void StepsUpButton()
    {
        stepPropaty.photonView.RPC("Add_Step", PhotonNetwork.MasterClient);//RPCでマスターのPropatyをいじる
    }

    /// <summary>
    /// 6人対戦の時はこちらを使用
    /// </summary>
    /// <param name="num"></param>
    private void CharaGen6P(int num)
    {
        // Spawns the chosen prefab over the network at the start line x -46 in lane num; num 2,
        // for example, uses z -72.7.
        GameObject player = PhotonNetwork.Instantiate(OptionUI.Object, new Vector3(-46, 0.3f, obj_z_Coordinate6P[num]), Quaternion.identity);
        CharacterCon characterCon = player.GetComponent<CharacterCon>();

        pushButton.SetActive(true);

        //プッシュボタンの操作権限を与える
        characterCon.PushButtonCon();

        string playerName = characterCon.Get_OwnerName();

        // Buffered via the server, so players who join later also receive the name for this lane.
        this.gameUI.photonView.RPC("Set_PlayerName_6PButtle", RpcTarget.AllBufferedViaServer, playerName, num);

        // Moves the lane text and floor highlight to this player's lane.
        myLaneTextObject6P.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-0.1f, 0.4f, myLane_z_Coordinate6P[num]);
        myLaneFloorObject6P.transform.localPosition = new Vector3(-0.11f, 0.3f, myLane_z_Coordinate6P[num]);

        
        var heartrate = Heartrate_Module_6P[num].GetComponent<HeartrateUI>();
        
        // With heart-rate mode off, this lane's panel is hidden for all clients. With it on, the
        // panel is shown and the controller gets a one-based PlayerNumber (lane 0 becomes player
        // 1) plus the panel and heartbeat sound. The line painter's upper and lower positions are
        // set to 5.7 and -0.7.
        if (SerialHandler.Get_HeartrateMode == false)
        {
            heartrate.photonView.RPC("Is_Active", RpcTarget.All, false);

        }
        else
        {
            heartrate.photonView.RPC("Is_Active", RpcTarget.All, true);
            HeartRateController heartRate = player.GetComponent<HeartRateController>();
            heartRate.PlayerNumber = num + 1;
            heartRate.SetUI(heartrate, new SoundPlayer(Heartrate_SE, heartrate_Audio));
            player.GetComponent<LinePainter>().Chage_UpperPos_LowPos(5.7f, -0.7f);
        }
    }

    /// <summary>
    /// 2人対戦の時はこちらを使用
    /// </summary>
    /// <param name="num"></param>
    private void CharaGen2P(int num)
    {
        // Same flow as the 6-player spawn on two lanes: num 0 uses z -68.2 and num 1 uses z -90.7.
        // Here the line painter positions are left unchanged.
        GameObject player = PhotonNetwork.Instantiate(OptionUI.Object, new Vector3(-46, 0.3f, obj_z_Coordinate2P[num]), Quaternion.identity);
        CharacterCon characterCon = player.GetComponent<CharacterCon>();

        pushButton.SetActive(true);

        //プッシュボタンの操作権限を与える
        characterCon.PushButtonCon();                                                                                                                                                                                        

        string playerName = characterCon.Get_OwnerName();

        this.gameUI.photonView.RPC("Set_PlayerName_2PButtle", RpcTarget.AllBufferedViaServer, playerName, num);


        myLaneTextObject2P.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-2.6f, 0.4f, myLane_z_Coordinate2P[num]);
        myLaneFloorObject2P.transform.localPosition = new Vector3(-0.08f, 0.3f, myLane_z_Coordinate2P[num]);
        Debug.Log(new Vector3(-0.08f, 0.3f, myLane_z_Coordinate2P[num]));

        Debug.Log("heartrate : " + SerialHandler.Get_HeartrateMode);
        var heartrate = Heaertrate_Module_2P[num].GetComponent<HeartrateUI>();

        
        if (SerialHandler.Get_HeartrateMode == false)
        {
            heartrate.photonView.RPC("Is_Active", RpcTarget.All, false);
        }
        else
        {
            heartrate.photonView.RPC("Is_Active", RpcTarget.All, true);
            HeartRateController heartRate = player.GetComponent<HeartRateController>();
            heartRate.PlayerNumber = num + 1;
            heartRate.SetUI(heartrate, new SoundPlayer(Heartrate_SE, heartrate_Audio));
        }
    }




    /// <summary>
    /// Spawns a character only when the local player's team is "A" or "B"; any other team value
    /// still gets the push button. Characters load from the "Character/" resource path and are
    /// scaled up tenfold.
    /// </summary>
    private void CharaGenTugOfWar(int num)
    {
        Debug.Log(num);
        pushButton.SetActive(true);

        if (teamManager.Get_JoinTeam(PhotonNetwork.LocalPlayer) == "A")
        {
            // Team A faces the opposite way from B (Euler 90,0,0 against -90,180,0).
            GameObject player = PhotonNetwork.Instantiate("Character/" + OptionUI.Object, new Vector3(AteamX_Coordinate[num], -0.5f, -10), Quaternion.Euler(90, 0, 0));
            player.GetComponent<CharacterCon>().PushButtonCon();
            player.transform.localScale = new Vector3(10f, 10f, 10f);

            var heartrate = A_Heartrate_Module[num].GetComponent<HeartrateUI>();
            if (SerialHandler.Get_HeartrateMode == false)
            {
                heartrate.photonView.RPC("Is_Active", RpcTarget.All, false);
            }
            else
            {
                heartrate.photonView.RPC("Is_Active", RpcTarget.All, true);
                var heartRate = player.GetComponent<HeartRateController>();
                heartRate.SetUI(heartrate, new SoundPlayer(Heartrate_SE, heartrate_Audio));

                // The panel name is read from the team member list at index num, so num must match
                // this player's position in that list.
                heartrate.photonView.RPC("Set_PlayerName", RpcTarget.All, teamManager.ATeam.Get_TeamMember()[num].NickName);
                heartRate.PlayerNumber = num + 1;

                // The own-name text is set only when heart-rate mode is on.
                var player_p = PhotonNetwork.LocalPlayer;
                tugOfWarUI.MyNameText(player_p, num, teamManager.Get_JoinTeam(player_p));
            }
        }
        else if (teamManager.Get_JoinTeam(PhotonNetwork.LocalPlayer) == "B")
        {
            // Only the B branch writes TitleUI.team here.
            TitleUI.team = "B";

            // Mirrors team A on the positive side; num 1, for example, stands at x 30.
            GameObject player = PhotonNetwork.Instantiate("Character/" + OptionUI.Object, new Vector3(BteamX_Coordinate[num], -0.5f, -10), Quaternion.Euler(-90, 180, 0));
            player.GetComponent<CharacterCon>().PushButtonCon();
            player.transform.localScale = new Vector3(10f, 10f, 10f);

            var heartrate = B_Heartrate_Module[num].GetComponent<HeartrateUI>();
            if (SerialHandler.Get_HeartrateMode == false)
            {
                heartrate.photonView.RPC("Is_Active", RpcTarget.All, false);
            }
            else
            {
                heartrate.photonView.RPC("Is_Active", RpcTarget.All, true);
                var heartRate = player.GetComponent<HeartRateController>();
                heartRate.SetUI(heartrate, new SoundPlayer(Heartrate_SE, heartrate_Audio));

                heartrate.photonView.RPC("Set_PlayerName", RpcTarget.All, teamManager.BTeam.Get_TeamMember()[num].NickName);
                heartRate.PlayerNumber = num + 1;

                var player_p = PhotonNetwork.LocalPlayer;
                tugOfWarUI.MyNameText(player_p, num, teamManager.Get_JoinTeam(player_p));
            }
        }
    }

    private void Set_TeammemgerNameText(string team, List<Player> team_members)
    {

        switch (team)
        {
            case "A":
                break;
            case "B":
                break;
        }
    }
    #endregion

    #region"こちらから各Playerにゲーム開始を伝える関数"
    /// <summary>
    /// ゲーム開始を伝える関数
    /// </summary>
    [PunRPC]
    private void StartGame()
    {
        //参加プレイヤー
        GetComponent<Canvas>().gameObject.SetActive(false);
        // Taken on every client when StartGame arrives, right after the lobby canvas is hidden;
        // later joins or leaves do not change it.
        players_StartState = new List<Player>(FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerList());
    }
    #endregion

    #region "2対2"
    /// <summary>
    /// Rebuilds both team lists from scratch as numbered lines, for example
    /// "1:&lt;nickname&gt;\n2:&lt;nickname&gt;\n".
    /// </summary>
    public void TeamListText(Player[] a_teammember,Player[] b_teammember)
    {
        ATeamListText.text = "";
        BTeamListText.text = "";

        for (int i = 0; i < a_teammember.Length; i++)
        {
            ATeamListText.text += (i + 1).ToString() + ":" + a_teammember[i].NickName + "\n";
        }

        for (int i = 0; i < b_teammember.Length; i++)
        {
            BTeamListText.text += (i + 1).ToString() + ":" + b_teammember[i].NickName + "\n";
        }

    }
    /// <summary>
    /// 6人用のレーンテキストと足場を表示しない
    /// </summary>
    public void NoDisplay_MyLaneObject()
    {
        // Outside the race scene the lane objects are left alone; inside it, both the 2-player and
        // 6-player text and floor markers are hidden.
        if (SceneManager.GetActiveScene().name != "Game")
            return;

        //2人用
        myLaneTextObject2P.SetActive(false);
        myLaneTextObject6P.SetActive(false);
        myLaneFloorObject2P.SetActive(false);
        myLaneFloorObject6P.SetActive(false);
    }

    public void AttentionDialog_OKButton()
    {
        // Closes the team-selection warning opened by OKButton.
        AttentionDialog_SlectingTeam.SetActive(false);
    }

    #endregion



    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        // Only a change to the JoinPlayerCount room property counts. The OK button is offered when
        // the local player has not yet confirmed setup and at least two players have joined. This
        // runs on every client.
        foreach (var key in propertiesThatChanged.Keys)
        {
            if (key as string != "JoinPlayerCount") continue;

            //Masterじゃなくても実行
            if (FindObjectOfType<InGamePropatySetter>().Get_IsSetupOK(PhotonNetwork.LocalPlayer) == false &&
                joinPlayerDate.Get_JoinPlayerCount() >= 2)
            {
                ActiveOKButton();
            }
        }
    }

    private string GetPlayerPropaty(Player player)
    {
        // A missing or non-string value is returned as "".
        string propaty = player.CustomProperties[player_Propaty] as string;
        if (propaty == null) return "";
        return propaty;
    }

    private bool Get_NowRoomPropaty()
    {
        // Reads the "InPlay" room flag; anything other than a stored bool, including a missing
        // key, counts as false.
        object nowRoomValue = PhotonNetwork.CurrentRoom.CustomProperties[InGame_Key];

        if (nowRoomValue is bool nowRoom) return nowRoom;
        else return false;
    }

    /// <summary>
    /// 参加人数と準備完了人数が一致したらスタートボタンを押す
    /// </summary>
    /// <param name="otherPlayer"></param>
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // Every client spawns its own runner here; StartButton lets only the master send StartGame.
        int roomPlayerCount = joinPlayerDate.Get_JoinPlayerCount();
        // A new SetupPlayer supplies the count of players who pressed OK.
        SetupPlayer setupPlayer = new SetupPlayer();

        int OKPlayerNumber = setupPlayer.OKPlayer_Number;

        // With fewer than two joined players, a departure never starts the game.
        if (roomPlayerCount < 2) return;

        // Example: 3 joined and 2 ready; when the unready player leaves, both counts are 2 and the
        // start runs.
        if (roomPlayerCount == OKPlayerNumber)
        {
            StartButton();
        }
    }
}
