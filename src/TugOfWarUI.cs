/*
 * Runs the tug-of-war scene's screens: setup for the network mode, name plates, per-player push
 * counts, the result panel and scene changes. Start picks the online or offline layout from
 * TitleUI.network and leaves voice transmission off. Result compares TugOfWarManager.whichTeamWin
 * with this player's team to choose win or lose art. Offline, it also starts a 20-second countdown
 * whose end calls Next, which raises GameManager.stage and reloads the scene. Online, only the
 * master client can trigger Retry, through an RPC that reloads the scene on every client.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Voice.Unity;
using Photon.Voice.PUN;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Photon.Chat;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class TugOfWarUI : MonoBehaviourPunCallbacks
{
    [SerializeField]GameStartUI gameStartUI;
    [SerializeField]TugOfWarManager tugOfWarManager;

    [SerializeField]private PhotonVoiceView _voice;

    [SerializeField]private Recorder _recorder;

    [SerializeField]private PhotonManager photonMG;

    [SerializeField]private GameObject[] goalTextObject;

    public PhotonView _photonView;

    [SerializeField]GameObject[] resultButton;

    [SerializeField]GameObject RestartButton;

    [SerializeField] GameObject backWarningCanvas;//戻るボタンを押したとき出現する警告キャンバス

    [SerializeField] GameObject stageText;

    [SerializeField] GameObject nextButton;

    [SerializeField] TextMeshProUGUI goalText;

    [SerializeField] TextMeshProUGUI timeText;

    public TextMeshProUGUI[] ATeamPushNumText;
    public TextMeshProUGUI[] BTeamPushNumText;

    /// <summary>
    /// Slot i sits at x = -15*(i+1) for team A and +15*(i+1) for team B; slot 2, for example, gives
    /// -45 and 45. Only indices 0 to 4 exist.
    /// </summary>
    private float[] AteamX_Coordinate = new float[5] {- 15f, - 30f, -45f, - 60f, -75f};
    private float[] BteamX_Coordinate = new float[5] { 15f,  30f,  45f,  60f, 75f};

    [SerializeField]private AudioSource SE;
    public AudioClip click;

    [SerializeField]GameObject voiceButton;
    public Sprite mute;
    public Sprite talk;

    [SerializeField]private Image resultImage;
    public Sprite win;
    public Sprite lose;

    private TeamManager teamManager;
    /// <summary>
    /// Key into the local player's Photon custom properties; Result tells the values "Player" and
    /// "Watcher" apart.
    /// </summary>
    const string PlayerPropaty = "Player_Propaty";

    [SerializeField] GameObject CountDownObject_NextStage;
    [SerializeField] TextMeshProUGUI text_Countdown;
    void Start()
    {

        // Cached for the RPC overload of PushNumText, which looks up team member lists.
        teamManager = FindObjectOfType<TeamManager>();

        //ボイスチャットのオンオフボタンの表示非表示処理
        if (TitleUI.network == "Online")
        {
            voiceButton.SetActive(true);
            stageText.SetActive(false);
        }
        else
        {
            voiceButton.SetActive(false);
            stageText.SetActive(true);
            // Stage 3, for example, shows "Stage: 3/5".
            stageText.GetComponent<TextMeshProUGUI>().text = "Stage: " + GameManager.stage + "/5";

            // Offline, only the local player is shown, so a single plate goes to team A's first
            // slot (x -15, z 13), tilted 90 degrees about x.
            GameObject nameTextCanvas = GameObject.Instantiate((GameObject)Resources.Load("MyNameTextCanvas"),new Vector3(AteamX_Coordinate[0],0,13),Quaternion.Euler(90f,0f,0f));
            GameObject nameText = GameObject.Instantiate((GameObject)Resources.Load("MyNameText"),new Vector3(0, 0, 0),Quaternion.Euler(75f,0f,0f));
            // The text is spawned at the origin, then parented; zero offsets stretch it to fill
            // the canvas.
            nameText.transform.parent = nameTextCanvas.transform;
            RectTransform nameTextRect = nameText.GetComponent<RectTransform>();
            nameTextRect.offsetMin = new Vector2(0,0);
            nameTextRect.offsetMax = new Vector2(0,0);
            nameText.GetComponent<TextMeshProUGUI>().text = "You";
        }

        //　レコーダーで使われるマイクのリスト出力
        var myDevices = _recorder.MicrophonesEnumerator;
        if (myDevices.IsSupported)
        {
            Debug.LogFormat("Enumerating available microphone devices of type {0}", _recorder.MicrophoneType);
            foreach (var item in myDevices)
            {
                Debug.LogFormat("Microphone device={0}", item);
            }
        }

        //通話はデフォルトオフ
        _voice.RecorderInUse = _recorder;
        // Transmission stays off until ChangeSprite switches it on.
        _voice.RecorderInUse.TransmitEnabled = false;
    }

    void Update()
    {

    }
    //戻るボタン
    public void BackButton()
    {
        // A time scale of 0 halts scaled-time updates behind the warning; this method does not set
        // it back.
        Time.timeScale = 0;
        backWarningCanvas.SetActive(true);
    }

    //ゲームを終わるボタン
    public void EndButton()
    {
        Application.Quit();
        if (TitleUI.network == "Online") PhotonNetwork.Disconnect();
    }

    //ゲーム終了時
    public void Result()
    {
        //結果をテキストに表示やSEをつける
        for (int i = 0; i < goalTextObject.Length; i++)
        {
            goalTextObject[i].SetActive(true);
        }
        if (TitleUI.network == "Online")
        {
            for (int i = 0; i < resultButton.Length; i++)
            {
                resultButton[i].SetActive(true);
            }
            FindObjectOfType<GameUI>().ReturnButton_SetActive(true);
            // Online players see win or lose, and watchers see the winning team's name with
            // crackers. A missing property comes back as "", which matches neither branch, so no
            // result text is set.
            var player_propaty = Get_PlayerPropaty();
            if (player_propaty == "Player")
            {
                var my_team = Get_MyTeam();
                // The else-if test is simply the complement, so one of the two branches always
                // runs here.
                if(TugOfWarManager.whichTeamWin == my_team)
                {
                    goalText.text = "<color=#FFFF00>You Win!!</color>";
                    resultImage.sprite = win;
                    tugOfWarManager.CrackerGen();
                }
                else if(TugOfWarManager.whichTeamWin != my_team)
                {
                    goalText.text = "<color=#007FFF>You Lose...</color>";
                    resultImage.sprite = lose;
                }
            }
            else if (player_propaty == "Watcher")
            {
                tugOfWarManager.CrackerGen();
                goalText.text = "<color=#FFFF00>" + TugOfWarManager.whichTeamWin + " Win!!</color>";
            }
        }
        else
        {
            // The Next button appears only before stage 5, which the stage text counts as the
            // last.
            if(GameManager.stage < 5)
            {
                nextButton.SetActive(true);
            }
            for (int i = 0; i < resultButton.Length; i++)
            {
                resultButton[i].SetActive(true);
            }
            RestartButton.SetActive(true);
            if(TugOfWarManager.whichTeamWin == Get_MyTeam())
            {
                goalText.text = "<color=#FFFF00>You Win!!</color>";
                resultImage.sprite = win;
                tugOfWarManager.CrackerGen();
            }
            else if(TugOfWarManager.whichTeamWin != Get_MyTeam())
            {
                goalText.text = "<color=#007FFF>You Lose...</color>";
                resultImage.sprite = lose;
            }

            //次ステージに進むカウントダウン
            if (GameManager.stage != 5)
            { 
                CountDownObject_NextStage.SetActive(true);
                // The countdown runs for any stage other than 5 and calls Next on its own when it
                // ends.
                StartCoroutine(NextStage_Countdown());
            }
        }
    }

    //プレイヤーのプロパティ取得
    string Get_PlayerPropaty()
    {
        string player_propaty;

        // "as string" gives null when the key is missing or holds another type; the method maps
        // that to "".
        player_propaty = PhotonNetwork.LocalPlayer.CustomProperties[PlayerPropaty] as string;

        if (player_propaty == null) return "";
        else return player_propaty;
    }

    //自分のチーム取得
    string Get_MyTeam()
    {
        if (TitleUI.network == "Offline")
        {
            // Offline, the player is always team A, matching the single name plate placed at A's
            // first slot.
            return "A";
        }

        var team_manager = FindObjectOfType<TeamManager>();
        // The team string from TeamManager is what Result compares with whichTeamWin.
        return team_manager.Get_JoinTeam(PhotonNetwork.LocalPlayer);
    }
    public void ResultButton()
    {
        for (int i = 0; i < resultButton.Length; i++)
        {
            resultButton[i].SetActive(true);
        }
        // Only the master sees Restart, since only the master's Retry sends the scene-change RPC.
        if (PhotonNetwork.IsMasterClient)
        {
            RestartButton.SetActive(true);
        }
    }

    //クリック音
    public void ClickSound()
    {
        SE.PlayOneShot(click);
    }

    //ホームへ
    public void Title()
    {
        if (TitleUI.network == "Online")
        {
            // Disconnecting before loading Title keeps an online session from carrying over into
            // the title scene.
            PhotonNetwork.Disconnect();
        }
        SceneManager.LoadScene("Title");
    }

    //ゲーム終了
    public void Exit()
    {
        Application.Quit();
    }

    //もう一回プレイ
    public void Retry()
    {
        if (TitleUI.network == "Online")
        {
            //ホストだけがシーン管理している
            if (PhotonNetwork.IsMasterClient)
            {
                // RpcTarget.All includes the master, so every client reloads the same scene from
                // the one call.
                _photonView.RPC(nameof(ChangeScene), RpcTarget.All);
            }
        }
        else SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    [PunRPC] void ChangeScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    //次のステージにいく
    public void Next()
    {
        // The stage is raised before the reload so the reloaded scene's Start reads the new stage
        // number.
        GameManager.stage++;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    //ボイスチャットの相手の声聞くのオンオフボタンの表示処理
    public void ChangeSprite()
    {
        Image image = voiceButton.GetComponent<Image>();
        if (TitleUI.network == "Online")
        {
            // The current sprite doubles as the toggle state: going from mute to talk enables
            // transmission, and the reverse disables it.
            if(image.sprite == mute)
            {
                image.sprite = talk;
                _voice.RecorderInUse.TransmitEnabled = true;
            }
            else
            {
                image.sprite = mute;
                _voice.RecorderInUse.TransmitEnabled = false;
            }
        }
    }

    //NickNameの生成
    public void MyNameText(Photon.Realtime.Player p,int num, string team)
    {
        GameObject MyNameTextCanvas;
        if(team == "A")
        {
            // Team "A" uses A's coordinates and any other string uses B's; num must be between 0
            // and 4.
            MyNameTextCanvas = GameObject.Instantiate((GameObject)Resources.Load("MyNameTextCanvas"),new Vector3(AteamX_Coordinate[num],0,13),Quaternion.Euler(90f,0f,0f));
        }
        else
        {
            MyNameTextCanvas = GameObject.Instantiate((GameObject)Resources.Load("MyNameTextCanvas"),new Vector3(BteamX_Coordinate[num],0,13),Quaternion.Euler(90f,0f,0f));
        }
        GameObject MyNameText = GameObject.Instantiate((GameObject)Resources.Load("MyNameText"),new Vector3(0, 0, 0),Quaternion.Euler(75f,0f,0f));
        MyNameText.transform.parent = MyNameTextCanvas.transform;
        RectTransform MyNameTextRect = MyNameText.GetComponent<RectTransform>();
        MyNameTextRect.offsetMin = new Vector2(0,0);
        MyNameTextRect.offsetMax = new Vector2(0,0);
        // Comparing with LocalPlayer labels this client's own plate "You" instead of its nickname.
        if(p == PhotonNetwork.LocalPlayer) MyNameText.GetComponent<TextMeshProUGUI>().text = "You";
        else MyNameText.GetComponent<TextMeshProUGUI>().text = p.NickName;
    }

    public void PushNumText(int num)
    {
        // This overload writes only to team A's first slot.
        ATeamPushNumText[0].text = num.ToString();
    }

    public void PushNumText(int push_count, string team, int postion_num)
    {
        if(team == "A")
        {
            // A team string other than "A" or "B" changes nothing.
            ATeamPushNumText[postion_num].text = push_count.ToString();
        }
        else if(team == "B")
        {
            BTeamPushNumText[postion_num].text = push_count.ToString();
        }
    }

    /// <summary>
    /// Finds p's index in its team's member list and writes the count into that slot, so slots
    /// follow the list's order. If p is not listed, no text changes; a team type other than A or B
    /// only logs an error.
    /// </summary>
    [PunRPC]
    public void PushNumText(int num, Photon.Realtime.Player p, Team.Type team_type)
    {
        if(team_type == Team.Type.A)
        {
            var team_userlist = teamManager.ATeam.Get_TeamMember();
            for(int i = 0;i < team_userlist.Length; i++)
            {
                if(team_userlist[i] == p)
                {
                    ATeamPushNumText[i].text = num.ToString();
                }
            }
        }
        else if(team_type == Team.Type.B)
        {
            var team_userlist = teamManager.BTeam.Get_TeamMember();
            for(int i = 0;i < team_userlist.Length; i++)
            {
                if(team_userlist[i] == p)
                {
                    BTeamPushNumText[i].text = num.ToString();
                }
            }            
        }
        else
        {
            Debug.LogError("属しているチームがありません.");
        }

    }

    IEnumerator NextStage_Countdown()
    {
        var time = 20f;
        Deltatime delta = new Deltatime(System.DateTime.Now);
        while(true)
        {
            // Wall-clock time from Deltatime keeps the countdown running even while timeScale is
            // 0. After 4.6 s, for example, 15.4 remains and "f0" shows it as "15".
            var remaining_time = time - (float)delta.Value;
            var remaining_timeClamp = Mathf.Clamp(remaining_time,0f,time);
            text_Countdown.text = remaining_timeClamp.ToString("f0");
            yield return null;

            // This is checked after the frame yield, so Next runs one frame after the time first
            // goes negative, with "0" already on screen.
            if(remaining_time < 0f)
            {
                Next();
                break;
            }
        }
    }
}
