/*
 * Sets up the race scene and holds its shared state. On Start it clears the static winner text
 * and, online, resumes Photon message handling. It then widens the orthographic camera to keep a
 * 16:9 width. Offline it spawns the local runner and a random CPU; online it picks the 2-lane or
 * 6-lane course from the room name. Each frame Update drops null runner records and hides the
 * start canvas and countdown once gameMode has left "BeforeGame". gameMode moves through
 * "BeforeGame", "InGame" and "EndGame" via the Set_GameMode RPC and GameEnd, which also hides the
 * push button and shows the results.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XCharts;

public class GameManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// GameUIスクリプト
    /// </summary>
    [SerializeField] GameUI gameUI;
    /// <summary>
    /// カウントダウン時間
    /// </summary>
    [SerializeField] Countdown.CountDown countDown = default;
    /// <summary>
    /// 2Pレーン背景
    /// </summary>
    [SerializeField] GameObject course2P;
    /// <summary>
    /// 6Pレーン背景
    /// </summary>
    [SerializeField] GameObject course6P;
    /// <summary>
    /// CPUオブジェクト
    /// </summary>
    [SerializeField] GameObject[] offlineCPU;
    /// <summary>
    /// チームバトルオブジェクト
    /// </summary>
    [SerializeField] GameObject teamBattle;
    /// <summary>
    /// Aチームオブジェクト
    /// </summary>
    [SerializeField] GameObject teamBattleA;
    /// <summary>
    /// Bチームオブジェクト
    /// </summary>
    [SerializeField] GameObject teamBattleB;
    /// <summary>
    /// プッシュボタン表示用オブジェクト
    /// </summary>
    [SerializeField] GameObject pushButton;

    /// <summary>
    /// Offline heart-rate panels: index 0 is wired to the local runner, index 1 sits beside the CPU
    /// lane, and Start hides one or both depending on heart-rate mode.
    /// </summary>
    [SerializeField] GameObject[] Heaertrate_Module = new GameObject[2];
    [SerializeField] HeartrateUI[] heartrateUIs_2P = new HeartrateUI[2];
    [SerializeField] HeartrateUI[] heartrateUIs_6P = new HeartrateUI[6];
    [SerializeField] AudioClip Heartrate_SE;
    private AudioSource heartrate_Audio;
    [SerializeField] Canvas Player1_Canvas;
    [SerializeField] Canvas Player2_Canvas;
    [SerializeField] GameObject Point_Image_Prefab;

    [SerializeField] AudioSource SE;
    /// <summary>
    /// ゴールSE
    /// </summary>
    public AudioClip goal;
    /// <summary>
    /// 失敗SE
    /// </summary>
    public AudioClip fail;

    [SerializeField] AudioSource BGM;
    /// <summary>
    /// 40mBGM
    /// </summary>
    public AudioClip footRaceBGM;
    [SerializeField] Camera mainCamera;
    /// <summary>
    /// Set by Start_TimeCount and cleared by Stop_TimeCout.
    /// </summary>
    bool timeFalg;

    /// <summary>
    /// どのチームが勝利したかを格納する
    /// </summary>
    public static string whichWin;
    /// <summary>
    /// どちらのチームが1位か
    /// </summary>
    public static string whichRank;
    /// <summary>
    /// 現在のゲームモードを保持
    /// </summary>
    public string gameMode { get; set; } = "BeforeGame";
    /// <summary>
    /// ステップ数
    /// </summary>
    public float steps = 20;
    /// <summary>
    /// 幅16
    /// </summary> 
    public float defaultWidth = 16f;
    /// <summary>
    /// 縦9
    /// </summary>
    public float defaultHeight = 9f;
    /// <summary>
    /// Runner records that Update prunes each frame, removing any entry that compares equal to
    /// null.
    /// </summary>
    public List<RunnerRecord> rank = new List<RunnerRecord>();
    public List<float> goalTime = new List<float>();
    [SerializeField]
    private GameObject StartCanvas;
    [SerializeField]
    private GameObject CountDown;
    public bool is_HeartRateMode;

    public static int stage = 1;
    /// <summary>
    /// カウントを開始する
    /// </summary>
    public void Start_TimeCount()
    {
        Debug.Log("ゲームスタート");
        timeFalg = true;
    }

    public void Stop_TimeCout()
    {
        timeFalg = false;
    }

    /// <summary>
    /// GameModeを変更する関数
    /// </summary>
    /// <param name="game_mode"></param>
    [PunRPC]
    public void Set_GameMode(string game_mode)
    {
        // An unrecognised mode is only logged; the value is still assigned below.
        if (game_mode != "BeforeGame" && game_mode != "InGame" && game_mode != "EndGame")
        {
            Debug.Log("不正なGameModeです。");
        }

        this.gameMode = game_mode;
    }

    private PlayTimeKepper playTimeKepper;

    /// <summary>
    /// CPUの人数をいじる場合は定数の数値を変更する
    /// </summary>
    private void Start()
    {
        // The field is static, so it is cleared on each scene start; otherwise it would keep the
        // previous race's winner.
        whichWin = "";

        if (TitleUI.network == "Online")
        {
            //MasterClientのSync有効化
            PhotonNetwork.IsMessageQueueRunning = true;
        }

        playTimeKepper = FindObjectOfType<PlayTimeKepper>();
        heartrate_Audio = GetComponent<AudioSource>();

        //カメラの横幅を固定させる
        Camera camera = Camera.main;
        // Worked example: the target aspect is 16/9 ≈ 1.78; on a 4:3 window (1.33) scale_height is
        // 0.75, so an orthographicSize of 5 becomes about 6.67 and the visible width matches 16:9.
        // On a 16:9 window the size is unchanged. This adjusts Camera.main.
        float targetAspect = this.defaultWidth / this.defaultHeight;
        float windowAspect = (float)Screen.width / (float)Screen.height;
        float scale_height = windowAspect / targetAspect;
        camera.orthographicSize = camera.orthographicSize / scale_height;

        if (TitleUI.network == "Offline")
        {
            // Integer Random.Range excludes its upper bound, so this yields 0 to 38 and offlineCPU
            // needs at least 39 entries.
            int offlineCpu = Random.Range(0, 39);

            // オフラインの場合はプレイヤー2にCPUを配置
            if (TitleUI.Player_Count == 1)
            {
                // Only a one-player offline game spawns here: the runner goes on the first lane (z
                // -68.2) and the CPU on the second (z -90.7), the same depths the online 2-player
                // spawn uses.
                var player = Instantiate(Resources.Load(OptionUI.Object), new Vector3(-46, 0.3f, -68.2f), Quaternion.identity) as GameObject;
                player.GetComponent<CharacterCon>().Set_Character_Number = 1;

                var heartrate = player.GetComponent<HeartRateController>();
                heartrate.SetUI(Heaertrate_Module[0].GetComponent<HeartrateUI>(), new SoundPlayer(Heartrate_SE, heartrate_Audio));
                heartrate.PlayerNumber = 1;
                Instantiate(offlineCPU[offlineCpu], new Vector3(-46, 0.3f, -90.7f), Quaternion.identity);//オフラインのCPUを設置

                // With heart-rate mode on, only the CPU-side panel is hidden; with it off, both
                // panels go.
                if (SerialHandler.Get_HeartrateMode)
                {
                    Heaertrate_Module[1].SetActive(false);
                }
                else
                {
                    OFF_HeartrateUI();
                }
            }
        }

        // ゲーム参照
        else
        {
            // Room1 to Room3 are the 2-player rooms; any other online room gets the 6-lane course.
            if (PhotonManager.roomName == "Room1" || PhotonManager.roomName == "Room2" || PhotonManager.roomName == "Room3")
            {
                course2P.SetActive(true);
                course6P.SetActive(false);
            }
            else
            {
                course2P.SetActive(false);
                course6P.SetActive(true);
            }
        }


        // The remaining steps run only when playerFlag is false and gameMode has already left its
        // initial "BeforeGame" value by the time Start runs.
        if (TitleUI.playerFlag == true)
        {
            return;
        }

        //スタート部屋にいる間は下記の処理は動かさない
        if (gameMode == "BeforeGame")
        {
            return;
        }

        // Hides every heart-rate panel of the course that matches the room.
        if (PhotonManager.roomName == "Room1" || PhotonManager.roomName == "Room2" || PhotonManager.roomName == "Room3")
        {
            for (int i = 0; i < heartrateUIs_2P.Length; i++)
            {
                heartrateUIs_2P[i].Is_Active(false);
            }
        }
        else
        {
            for (int i = 0; i < heartrateUIs_6P.Length; i++)
            {
                heartrateUIs_6P[i].Is_Active(false);
            }
        }
    }
    private void Update()
    {
        for (int i = 0; i < rank.Count; i++)
        {
            if (rank[i] == null)
            {
                rank.Remove(rank[i]);
            }
        }

        Active_StartCanvas();
    }

    /// <summary>
    /// Called every frame; once playerFlag is false and gameMode is no longer "BeforeGame", the
    /// start canvas and countdown are deactivated. Changing gameMode is therefore what dismisses
    /// the lobby UI.
    /// </summary>
    private void Active_StartCanvas()
    {
        if (TitleUI.playerFlag == true)
        {
            return;
        }

        //チーム対戦の部屋についたら非アクティブ化する
        if (gameMode == "BeforeGame")
        {
            return;
        }

        StartCanvas.SetActive(false);
        CountDown.SetActive(false);
    }

    /// <summary>
    /// ゴールした後に呼ばれ、UIの表示とモードチェンジを行う
    /// </summary>
    public void GameEnd()
    {
        FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerCount();
        // Ends the race locally: the push button is hidden before the mode switches to "EndGame"
        // and gameUI shows the results.
        pushButton.SetActive(false);

        gameMode = "EndGame";

        gameUI.Result();//結果の表示
    }

    /// <summary>
    /// Swaps the BGM source to the race track and restarts playback from the beginning.
    /// </summary>
    public void MusicChange()
    {
        BGM.clip = footRaceBGM;
        BGM.Play();
    }


    /// <summary>
    /// Deactivates every offline heart-rate panel; Start uses it when heart-rate mode is off.
    /// </summary>
    private void OFF_HeartrateUI()
    {
        for (int i = 0; i < Heaertrate_Module.Length; i++)
        {
            Heaertrate_Module[i].SetActive(false);
        }
    }
}
