/*
 * Drives the race screen's UI: the start countdown, the running timer, the win/lose result panel,
 * goal rankings, player name labels, the voice mute toggle and the scene navigation buttons. Most
 * methods branch on TitleUI.network being "Online" or "Offline". In online play, RankText sorts
 * GameManager's rank records by play time and sends the results out through buffered RPCs, so
 * every client, including one that joins later, rebuilds the same lane ranks and time list. Only
 * while exactly one record exists does GoalEffect run on all clients, which in turn calls Result.
 * Set_StartingList must be called before RankText, because RankText walks StartingPlayerList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using Photon.Realtime;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameUI : MonoBehaviourPunCallbacks
{
    [SerializeField]
    VariableSync variableSync;

    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    PhotonView _photonView;
    [SerializeField]
    PhotonVoiceView _voice;
    [SerializeField]
    Recorder _recorder;

    /// <summary>
    /// Every entry is shown together when a result (win or lose) is decided.
    /// </summary>
    [SerializeField]
    GameObject[] goalTextObject;
    /// <summary>
    /// Shown by Result and ResultButton; online, Result shows them only once every joined player
    /// has a rank record.
    /// </summary>
    [SerializeField]
    GameObject[] resultButtons;
    [SerializeField]
    GameObject RetryButton;

    [SerializeField]
    GameObject[] goalTimeObject;

    [SerializeField]
    GameObject backWarningCanvas;

    [SerializeField]
    GameObject stageText;
    [SerializeField]
    GameObject nextButton;

    [SerializeField]
    GameObject ReturnButton;

    /// <summary>
    /// Indexed by lane number, which is the player's index in StartingPlayerList; see
    /// WriteRankInLane.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] rankText;
    [SerializeField]
    private TextMeshProUGUI startText;
    [SerializeField]
    private TextMeshProUGUI timeText;
    [SerializeField]
    private TextMeshProUGUI goalText;
    [SerializeField]
    private TextMeshProUGUI goalTimeText;

    /// <summary>
    /// Indexed by the player_number passed to Set_PlayerName_2PButtle, so the array needs a slot
    /// for each number sent.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] playerNameText2P;

    public TextMeshProUGUI[] playerNameText6P;

    [SerializeField]
    private AudioClip goal_se;

    [SerializeField]
    private AudioSource SE;
    public AudioClip click;

    public AudioClip pistol;
    [SerializeField]
    GameObject voiceButton;
    public Sprite mute;
    public Sprite talk;

    [SerializeField]
    private Image resultImage;
    public Sprite win;
    public Sprite lose;
    StepPropaty stepPropaty;

    /// <summary>
    /// Room property read by Get_JoinPlayerList, which expects the stored value to be a
    /// List&lt;Player&gt;.
    /// </summary>
    private const string JoinPlayers_Key = "JoinPlayers";

    /// <summary>
    /// Set by CountStart and cleared by CountStop; online, Update refreshes the timer only while
    /// this is true.
    /// </summary>
    bool is_Count;

    /// <summary>
    /// Lane order for the ranking display: element i is written to rankText[i], and null entries
    /// are skipped.
    /// </summary>
    Player[] StartingPlayerList;
    public void Set_StartingList(Player[] startingplayers)
    {
        StartingPlayerList = startingplayers;
    }

    void Start()
    {
        stepPropaty = FindObjectOfType<StepPropaty>();
        // Online shows the voice button and hides the stage label; offline hides the voice button
        // and every goal-time object and shows the stage label.
        if (TitleUI.network == "Online")
        {
            voiceButton.SetActive(true);
            stageText.SetActive(false);
        }
        else
        {
            voiceButton.SetActive(false);
            for (int i = 0; i < goalTimeObject.Length; i++)
            {
                goalTimeObject[i].SetActive(false);
            }

            stageText.SetActive(true);
        }




        var mics = _recorder.MicrophonesEnumerator; // all microphones available (list of device info: type, id, name)
        // When enumeration is not supported nothing is logged, but the recorder is still assigned
        // below.
        if (mics.IsSupported)
        {
            Debug.LogFormat("Enumerating available microphone devices of type {0}", _recorder.MicrophoneType);
            foreach (var mic in mics)
            {
                Debug.LogFormat("Microphone device={0}", mic);
            }
        }

        _voice.RecorderInUse = _recorder;
        // Voice transmission starts off; ChangeSprite turns it on and off.
        _voice.RecorderInUse.TransmitEnabled = false;

        // The handler resets IsSetupOK once, on the next scene load, and then removes itself.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;

    }
    void Update()
    {

        // Online, the timer moves only between CountStart and CountStop; offline, it is rewritten
        // every frame with no such gate.
        if (TitleUI.network == "Online")
        {
            if (is_Count)
            {
                TimeTextUpdate();
            }
        }
        else if (TitleUI.network == "Offline")
        {
            TugOfWarManager tugOfWarManager = FindObjectOfType<TugOfWarManager>();
            // "f2" keeps two decimals, e.g. a count of 3.14159 shows as "3.14".
            timeText.text = tugOfWarManager.Get_Count.ToString("f2");
        }

        // stage表示
        stageText.GetComponent<TextMeshProUGUI>().text = "Stage: " + GameManager.stage.ToString() + "/5";
    }

    public void CountStart()
    {
        is_Count = true;
    }

    /// <summary>
    /// Also called directly by OnPlayerLeftRoom, so it runs both locally and as an RPC.
    /// </summary>
    [PunRPC]
    public void CountStop()
    {
        is_Count = false;
    }


    public void TimeTextUpdate()
    {
        if (TitleUI.network == "Online")
        {
            // Nothing is written until the online start time has been set.
            if (!StartTime_Online.Get_IsSetStarttime())
            {
                return;
            }

            // Only the Tug_of_War scene writes timer text here; in the Game scene the text is left
            // unchanged.
            switch (SceneManager.GetActiveScene().name)
            {
                case "Game":

                    break;

                case "Tug_of_War":

                    TugOfWarManager tugOfWarManager = FindObjectOfType<TugOfWarManager>();
                    timeText.text = tugOfWarManager.Get_Count.ToString("f2");
                    break;
            }

           
        }
        else if (TitleUI.network == "Offline")
        {
            if (!Starttime_Offline.Get_IsSetStarttime())
            {
                return;
            }

            
        }
    }





    //戻りたくなったときに動く
    public void BackButton()
    {
        // A time scale of 0 stops scaled time, including WaitForSeconds in StartGame, until
        // something sets it back.
        Time.timeScale = 0;

        backWarningCanvas.SetActive(true);

    }
    public void EndButton()
    {
        Application.Quit();
        if (TitleUI.network == "Online")
        {
            PhotonNetwork.Disconnect();
        }

    }

    [PunRPC]
    private void ChangeTitleScene()
    {
        SceneManager.LoadScene("Title");
    }

    //リザルト画面に行く用のボタン
    public void Result()
    {
        // Offline, the next-stage button appears only for stages 1 to 4; a CPU win below hides it
        // again.
        if (TitleUI.network == "Offline")
        {
            if (GameManager.stage < 5)
            {
                nextButton.SetActive(true);
            }
            
        }

        // A whichWin value other than "MyWin" or "CPUWin" leaves the goal text and result image
        // unchanged.
        if (GameManager.whichWin == "MyWin")
        {
            for (int i = 0; i < goalTextObject.Length; i++)
            {
                goalTextObject[i].SetActive(true);
            }

            goalText.GetComponent<TextMeshProUGUI>().text = "<color=#FFFF00>You Win</color>";

            resultImage.sprite = win;
        }

        else if (GameManager.whichWin == "CPUWin")
        {
            for (int i = 0; i < goalTextObject.Length; i++)
            {
                goalTextObject[i].SetActive(true);
            }
            goalText.GetComponent<TextMeshProUGUI>().text = "<color=#007FFF>You Lose</color>";

            resultImage.sprite = lose;

            nextButton.SetActive(false);
        }

        if (TitleUI.network == "Online")
        {
            // Online buttons wait until everyone has finished: e.g. with 3 joined players and 2
            // rank records nothing appears, and the third record lets the buttons show.
            if (gameManager.rank.Count == FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerCount())
            {
                for (int i = 0; i < resultButtons.Length; i++)
                {
                    resultButtons[i].SetActive(true);
                }

                ReturnButton_SetActive(true);

                
            }
        }
        else
        {
            // Offline always offers the result buttons plus Retry and Return.
            for (int i = 0; i < resultButtons.Length; i++)
            {
                resultButtons[i].SetActive(true);
            }

            RetryButton.SetActive(true);

            ReturnButton_SetActive(true);
        }
    }

    /// <summary>
    /// Shows the navigation buttons without touching the win/lose text or image.
    /// </summary>
    public void ResultButton()
    {
        for (int i = 0; i < resultButtons.Length; i++)
        {
            resultButtons[i].SetActive(true);
        }

        ReturnButton_SetActive(true);
    }

    public void ClickSound()
    {
        SE.PlayOneShot(click);
    }

    //カウントダウン
    public IEnumerator StartGame()
    {

        for (int i = 3; i > 0; i--)
        {
            startText.GetComponent<TextMeshProUGUI>().text = i.ToString();
            
            yield return new WaitForSeconds(1f);
        }
        startText.GetComponent<TextMeshProUGUI>().text = "Start";
        
        SE.PlayOneShot(pistol);

        // AllBufferedViaServer relays the mode change through the server to every client, the
        // sender included, and keeps it buffered for players who join later.
        gameManager.photonView.RPC(nameof(GameManager.Set_GameMode), RpcTarget.AllBufferedViaServer, GameMode.InGame.ToString());


        yield return new WaitForSeconds(1f);

        startText.GetComponent<TextMeshProUGUI>().text = "";
    }

    public void Title()
    {
        if (TitleUI.network == "Online")
        {
            // Online, the client leaves the room and disconnects before loading the title scene.
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene("Title");

        }
        else if (TitleUI.network == "Offline")
        {
            SceneManager.LoadScene("Title");
        }
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void Retry()
    {
        if (TitleUI.network == "Online")
        {
            // Only the master client's click sends ChangeScene to everyone; on any other client
            // the button does nothing online.
            if (PhotonNetwork.IsMasterClient)
            {

                _photonView.RPC("ChangeScene", RpcTarget.All);
            }

        }
        else
        {
            // Offline, the current scene is reloaded directly, so the stage number is unchanged.
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        
        
    }

    [PunRPC]
    //シーンの遷移
    void ChangeScene()
    {

       
        // Each receiving client reloads its own active scene by name.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }


    private void SceneLoaded(Scene next_scene, LoadSceneMode mode)
    {
        Set_NotSetUp();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;
    }


    /// <summary>
    /// Both scene cases do the same two things: the room's InPlay flag is set to false, and the
    /// local IsSetupOK flag is set to false. Other scenes are left untouched.
    /// </summary>
    private void PropatyReset()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Game":
                //推進
                FindObjectOfType<InGamePropatySetter>().Set_NoGame();
                Set_NotSetUp();
                break;

            case "Tug_of_War":
                //ひっぱり
                FindObjectOfType<InGamePropatySetter>().Set_NoGame();
                Set_NotSetUp();
                break;
        }
    }

    public void Next()
    {
        // GameManager.stage is static, so the increment survives the reload. Next is offered only
        // while stage is below 5, so, e.g., stage 4 becomes "Stage: 5/5".
        GameManager.stage++;

        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public void ChangeSprite()
    {
        Image img = voiceButton.GetComponent<Image>();

        if (TitleUI.network == "Online")
        {
            // The current sprite doubles as the mute state: mute switches to talk and starts
            // sending, and any other sprite switches to mute and stops. Offline, the method does
            // nothing.
            if (img.sprite == mute)
            {
                img.sprite = talk;
                _voice.RecorderInUse.TransmitEnabled = true;

            }
            else
            {
                img.sprite = mute;
                _voice.RecorderInUse.TransmitEnabled = false;

            }
        }
        
    }

    [PunRPC]
    public void RankText()
    {
        // gameManager.rank holds the records in finishing order; the sort below reorders them by
        // play time.
        RunnerRecord[] goal_runners = gameManager.rank.ToArray();          //ゴールした順序を保ったまま配列化

        RunnerRecord[] sort_goal_runners = Get_SortRunnerRecord(goal_runners);  //ゴールタイム（プレイタイム）から、昇順にソート

        //ランクレーンの表示を更新
        for (int i = 0; i < StartingPlayerList.Length; i++)
        {
            if (StartingPlayerList[i] == null)
            {
                continue;
            }

            // A player with no rank record yet gets -1 and keeps an empty lane.
            int player_rank = PlayerRank(sort_goal_runners, StartingPlayerList[i]);

            if (player_rank == -1)
            {
                continue;
            }

            photonView.RPC(nameof(WriteRankInLane), RpcTarget.AllBuffered, i, player_rank);
        }
        //ゴールタイムの表示を更新

        photonView.RPC(nameof(Reset_RankDisplay), RpcTarget.AllBuffered);

        foreach (RunnerRecord player_record in sort_goal_runners)
        {
            int player_rank = PlayerRank(sort_goal_runners, player_record.Runnner);
            // E.g. rank 2 with playTime 12.34 gives "2: 12.3s " followed by the nickname.
            string display_text = $"{player_rank}: {player_record.playTime.ToString("f1")}s {player_record.Runnner.NickName}";
            photonView.RPC(nameof(WriteRankDisplay), RpcTarget.AllBuffered, display_text, player_record.Runnner);
        }

        // Only the first finisher's call has exactly one record, so GoalEffect fires once, for
        // that player; later calls skip it.
        if (sort_goal_runners.Length == 1)
        {
            photonView.RPC(nameof(GoalEffect), RpcTarget.All, sort_goal_runners[0].Runnner);

            return;
        }
    }

    //プレイ時間の少ない順にソート
    private RunnerRecord[] Get_SortRunnerRecord(RunnerRecord[] records)
    {
        List<RunnerRecord> record_list = new List<RunnerRecord>(records);
        List<RunnerRecord> sort_list = new List<RunnerRecord>();

        while (record_list.Count != 0)
        {
            RunnerRecord min_value = Get_MinPlaytimeValue(record_list.ToArray());
            record_list.Remove(min_value);
            sort_list.Add(min_value);
        }

        return sort_list.ToArray();
    }

    //配列の中から、プレイ時間が一番早かったプレイヤーを取得
    private RunnerRecord Get_MinPlaytimeValue(RunnerRecord[] records)
    {
        float temp_playtime = records[0].playTime;
        int temp_index = 0;

        for (int i = 1; i < records.Length; i++)
        {
            if (temp_playtime > records[i].playTime)
            {
                temp_playtime = records[i].playTime;
                temp_index = i;
            }
        }
        return records[temp_index];
    }

    [PunRPC]
    private void GoalEffect(Player TopRunner)
    {
        // Every client hears the goal sound, but only the client whose local player finished first
        // sets MyWin. The others keep their current whichWin before Result runs.
        bool result = TopRunner == PhotonNetwork.LocalPlayer;

        Debug.Log(result);
        Debug.Log(TopRunner.UserId);
        Debug.Log(PhotonNetwork.LocalPlayer.UserId);
        SE.PlayOneShot(goal_se);

        if (result)
        {
            GameManager.whichWin = "MyWin";
        }

        Result();
    }

    //レーンに順位を書き込む
    [PunRPC]
    private void WriteRankInLane(int lane_number, int rank)
    {
        // lane_number must be a valid index into rankText.
        rankText[lane_number].text = rank.ToString();
    }

    //ゴールタイムの表示
    [PunRPC]
    private void Reset_RankDisplay()
    {
        goalTimeText.text = "TIME\n";
    }

    //ゴールタイムの表示
    [PunRPC]
    private void WriteRankDisplay(string display_text, Player target_player)
    {
        goalTimeText.text += display_text;

        if (target_player == PhotonNetwork.LocalPlayer)
        {
            goalTimeText.text += "  *";
        }

        goalTimeText.text += "\n";
    }

    /// <summary>
    /// Returns the 1-based position in the given array, e.g. 3 for the third entry, or -1 when the
    /// player is absent.
    /// </summary>
    private int PlayerRank(RunnerRecord[] goal_runners, Player player)
    {
        for (int i = 0; i < goal_runners.Length; i++)
        {
            if (goal_runners[i].Runnner == player)
            {
                return i + 1;
            }
        }

        return -1;
    }


    //対決の時、名前を入れる
    [PunRPC]
    public void Set_PlayerName_2PButtle(string player_name, int player_number)
    {
        playerNameText2P[player_number].text = player_name;
    }

    //協力の時、名前を入れる
    [PunRPC]
    public void Set_PlayerName_6PButtle(string player_name, int player_number)
    {
        playerNameText6P[player_number].text = player_name;
    }

    //セットアップ未完了に戻る
    private void Set_NotSetUp()
    {
        Hashtable properties = new Hashtable();
        properties["IsSetupOK"] = false;

        PhotonNetwork.LocalPlayer.SetCustomProperties(properties);
    }

    //部屋の名前から、最大人数を取得
    private int Get_MaxMemberCount(string room_name)
    {
        int max_member_count = 0;

        switch (room_name)
        {
            case "Room1":
            case "Room2":
            case "Room3":
                max_member_count = 2;
                break;

            case "Room4":
            case "Room5":
            case "Room6":
                max_member_count = 6;
                break;

            case "Room7":
            case "Room8":
            case "Room9":
                max_member_count = 10;
                break;
        }

        return max_member_count;
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Debug.Log(gameManager.gameMode);

        // Acts only after the game has reached EndGame, and only when the leaving member had the
        // "Player" role.
        if (gameManager.gameMode != GameMode.EndGame.ToString())
        {
            return;
        }

        if (GetPlayerPropaty(otherPlayer) != "Player")
        {
            return;
        }

        int join_playerCount = FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerCount();

        // The join count is taken from the current player list. If everyone still counted has a
        // rank record, the result appears and the timer stops, e.g. 2 records against 2 remaining
        // players.
        if (gameManager.rank.Count == join_playerCount)
        {
            Result();
            CountStop();
            return;
        }
    }

    private List<Player> Get_JoinPlayerList(Room room)
    {
        // A missing key, or a value that is not a List<Player>, gives an empty list instead of
        // null.
        List<Player> playerList = room.CustomProperties[JoinPlayers_Key] as List<Player>;

        if (playerList == null)
        {
            return new List<Player>();
        }

        return playerList;
    }
    public void ReturnButton_SetActive(bool is_display)
    {
        ReturnButton.SetActive(is_display);
    }

    private string player_Propaty = "Player_Propaty";

    private string GetPlayerPropaty(Player player)
    {
        // A missing or non-string value reads as "", which never matches "Player".
        string value = player.CustomProperties[player_Propaty] as string;

        if (value == null)
        {
            return "";
        }

        return value;
    }
}
