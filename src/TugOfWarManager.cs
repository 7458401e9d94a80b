/*
 * Runs the tug-of-war round: Start fits the camera to the screen and, offline, spawns the player
 * and the CPU teams, while the round itself only runs after SetInGame sets gameMode to "InGame".
 * Each frame in that mode counts down from 30 seconds, ends the round on time-up or when the rope
 * passes ±85, and turns taps, clicks or serial heart-rate messages into rope pulls. Team A pulls
 * toward negative x; online, pulls go as RPCs to the master client, offline the Move coroutine
 * runs here. GameEnd sets gameMode to "EndGame", which stops all of this.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using ExitGames.Client.Photon;
using Random = UnityEngine.Random;

public class TugOfWarManager : MonoBehaviourPunCallbacks
{
    [SerializeField] private GameManager gameManager;
    [SerializeField] private CountDown_TugOfWar countDown;
    [SerializeField] private TugOfWarUI tugOfWarUI;
    [SerializeField] private GameObject pushButton;
    [SerializeField] private GameObject rope;
    [SerializeField] private GameObject teamBattleA;//チームカラー
    [SerializeField] private GameObject teamBattleB;//チームカラー
    [SerializeField] private GameObject[] offlineCPU;
    [SerializeField] private GameObject paper_Cracker;
    [SerializeField] private GameObject[] Online_HeartrateUIs = new GameObject[2];

    [SerializeField] private HeartrateUI heartrateUI;
    [SerializeField] private AudioClip Heartrate_SE;
    [SerializeField] private AudioSource heartrate_Audio;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private AudioSource SE;
    public AudioClip run, goal, goal2;
    [SerializeField] private AudioSource BGM;//BGM
    [SerializeField] private AudioClip AfterGame_BGM;
    public AudioClip tugOfWarBGM;
    public float defaultWidth = 16;
    public float defaultHeight = 9;
    private const float max_LimitTime = 30;
    private float limitTime = max_LimitTime;

    public float Get_Count { get { return limitTime; } }
    public string gameMode;
    /// <summary>
    /// Static, so it is shared across instances and readable without a reference to this component.
    /// </summary>
    public static string whichTeamWin = null;

    private SerialHandler serialHandler;

    void Start() {
        Debug.Log(FindObjectOfType<TeamManager>().Get_JoinTeam(PhotonNetwork.LocalPlayer));
        gamePropatySetter = FindObjectOfType<InGamePropatySetter>();

        Camera MainCamera = Camera.main;
        // Keeps the view width of a 16:9 layout: on a 4:3 screen the ratio is 1.333 / 1.778 =
        // 0.75, so the orthographic size grows by a third; at 16:9 it stays unchanged.
        float targetAspect = defaultWidth / defaultHeight;
        float scale_height = ((float)Screen.width / (float)Screen.height) / targetAspect;

        MainCamera.orthographicSize = MainCamera.orthographicSize / scale_height;

        // Without playerFlag gameMode stays null; either way Update does nothing until SetInGame.
        if (TitleUI.playerFlag) {
            gameMode = "BeforeGame";
        }

        if(TitleUI.network == "Offline"){
            countDown = FindObjectOfType<CountDown_TugOfWar>();
            countDown.CountStart();

            heartrateUI.gameObject.SetActive(true);
            // The human player's character is loaded from Resources by the name in OptionUI.Object
            // and placed at x = -15, next to the team A CPUs at -30 and -45.
            HeartRateController heartRateController = Instantiate(Resources.Load<GameObject>("Character/" + OptionUI.Object), new Vector3(-15,-0.5f,-10), Quaternion.Euler(90f, 0f, 0f)).GetComponent<HeartRateController>();
            heartRateController.SetUI(heartrateUI, new SoundPlayer(Heartrate_SE, heartrate_Audio));
            heartRateController.PlayerNumber = 1;

            for(int cpu = 0; cpu < 2; cpu++){
                // Random.Range with ints excludes the upper bound, so indices 0 to 38 are drawn
                // and offlineCPU needs at least 39 prefabs.
                int num = Random.Range(0, 39);
                var cpu_Object = Instantiate(offlineCPU[num], new Vector3(cpu*-15-30,-0.5f,-10), Quaternion.Euler(90f,0,0));
                var script = cpu_Object.GetComponent<CPUCon>();
                script.team = "A";
                script.PositionNumber = cpu + 1;
            }
            // Team B gets three CPUs at x = 15, 30 and 45, numbered from 0 and rotated the other
            // way.
            for(int cpu = 0; cpu < 3; cpu++){
                int num = Random.Range(0, 39);
                var cpu_Object = Instantiate(offlineCPU[num], new Vector3(cpu*15+15,-0.5f,-10), Quaternion.Euler(-90f,180,0));
                var script = cpu_Object.GetComponent<CPUCon>();
                script.team = "B";
                script.PositionNumber = cpu;
            }
            for(int i = 0; i < Online_HeartrateUIs.Length; i++){
                Online_HeartrateUIs[i].SetActive(false);
            }
        }



        serialHandler = FindObjectOfType<SerialHandler>();
        serialHandler.OnDataReceived += OndatadRecived;
        // When playerFlag is false, every HeartrateUI whose Get_IsActive is false gets
        // Is_Active(false).
        if(!TitleUI.playerFlag){
            HeartrateUI[] hrUIs = FindObjectsOfType<HeartrateUI>();
            for(int num = 0; num < hrUIs.Length; num++){
                if(!hrUIs[num].Get_IsActive){
                    hrUIs[num].Is_Active(false);
                }
            }
        }


    }

    void Update(){
        if(gameMode == "InGame"){
            if(limitTime > 0){
                Debug.Log(TitleUI.network);
                limitTime -= Time.deltaTime;
                if (limitTime < 10)
                {
                    BGM.pitch = 1.5f;
                }
            }else{
                // At time-up the side the rope sits on wins: negative x means team A.
                if(rope.transform.position.x < 0){
                    whichTeamWin = "A";
                }
                else{
                    whichTeamWin = "B";
                }
                SE.PlayOneShot(goal);
                // Zeroed so Get_Count reports 0 rather than the slightly negative value left by
                // the last decrement.
                limitTime = 0;
                GameEnd();
            }
            // The rope reaching ±85 ends the game early, unless the time-up check above has just
            // ended it in this frame.
            if (gameMode == "InGame" && (rope.transform.position.x <= -85 || rope.transform.position.x >= 85)) {
                if (rope.transform.position.x <= -85) {
                    whichTeamWin = "A";
                }
                else if (rope.transform.position.x >= 85) {
                    whichTeamWin = "B";
                }
                SE.PlayOneShot(goal);
                GameEnd();
            }

            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Joystick") || Input.GetMouseButtonDown(0))  //キーボードスペースバー、ジョイスティックα、左クリックでMove
            {
                if (TitleUI.network == "Online")//オンライン
                {
                    // Only players whose Player_Propaty is "Player" may pull; the return also ends
                    // this Update call.
                    if (Get_PlayerPropaty(PhotonNetwork.LocalPlayer) != "Player") {
                        return;
                    }
                    SE.PlayOneShot(run);
                    if(TitleUI.team == "A"){
                        // Move runs on the master client, not locally.
                        photonView.RPC(nameof(Move), PhotonNetwork.MasterClient, -2f);//移動命令を送信
                    }
                    else if(TitleUI.team == "B"){
                        photonView.RPC(nameof(Move), PhotonNetwork.MasterClient, 2f);//移動命令を送信
                    }
                }
                else if(TitleUI.network == "Offline"){//オフライン
                    Debug.Log("Run");
                    SE.PlayOneShot(run);
                    // Offline the player always pulls for team A, toward negative x.
                    StartCoroutine(Move(-2f));
                }
            }
        }
    }

    /// <summary>
    /// Shifts the rope by steps over 20 frames at steps / 20 each, e.g. -2 moves it by -0.1 twenty
    /// times, once at once and then after each of 19 yields. Each shift adds to the rope's current
    /// x, so overlapping pulls add up.
    /// </summary>
    [PunRPC]
    //つな引き引っ張り実行関数
    public IEnumerator Move(float steps)
    {
        Vector3 origin = rope.transform.position;
        float target = rope.transform.position.x + steps;
        AnimationCurve animationCurve = new AnimationCurve();
        float duration = 0.2f;  // かける時間
        animationCurve.AddKey(new Keyframe(0, origin.x));
        animationCurve.AddKey(new Keyframe(duration, target));
        int loop_count = 0;
        while (true)
        {
            float now_x_Position = this.rope.transform.position.x;
            rope.transform.position = new Vector3(now_x_Position+steps/20, rope.transform.position.y, rope.transform.position.z); //20F
            if(++loop_count >= 20){
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Exceptions from HeartRateAction are logged as warnings instead of propagating into the
    /// serial handler's event.
    /// </summary>
    private void OndatadRecived(string message) {
        try{
            HeartRateAction(message);//移動
        }
        catch(System.Exception e) {
            Debug.LogWarning(e.Message);
        }

    }

    private void HeartRateAction(string message) {
        if (gameMode != "InGame") {
            return;
        }
        if (TitleUI.network == "Online")//オンライン
        {
            if (!TitleUI.playerFlag) {
                return;
            }
            SE.PlayOneShot(run);
            // Online, only players with playerFlag pull from heart-rate input, and any team other
            // than A pulls toward positive x.
            if (TitleUI.team == "A") {
                photonView.RPC(nameof(Move), PhotonNetwork.MasterClient, -2f);//移動命令を送信
            }
            else {
                photonView.RPC(nameof(Move), PhotonNetwork.MasterClient, 2f);//移動命令を送信
            }
        }
        else if (TitleUI.network == "Offline")//オフライン
        {
            SE.PlayOneShot(run);
            StartCoroutine(Move(-2f));
        }
    }

    public void GameEnd() {
        // Leaving "InGame" stops the countdown, the end checks and input handling in Update.
        gameMode = "EndGame";
        tugOfWarUI.Result();
        // Resets the pitch raised in the last 10 seconds before switching to the after-game music.
        BGM.pitch = 1f;
        BGM.clip = AfterGame_BGM;
        BGM.Play();
    }

    public void CrackerGen() {
        // Two crackers at x = -100 and 100, mirrored by their Y rotations.
        Instantiate(paper_Cracker, new Vector3(-100, 50, 0), Quaternion.Euler(0, 90, 0));
        Instantiate(paper_Cracker, new Vector3(100, 50, 0), Quaternion.Euler(0, -90, 0));
    }

    public void MusicChange() {
        BGM.clip = tugOfWarBGM;
        BGM.Play();
    }

    /// <summary>
    /// As an RPC it lets another client start the round here; until then Update ignores time and
    /// input.
    /// </summary>
    [PunRPC]
    public void SetInGame() {
        gameMode = "InGame";
    }


    InGamePropatySetter gamePropatySetter;
    const string PlayerPropaty = "Player_Propaty";
    string Get_PlayerPropaty(Player player) {
        // Returns an empty string when the property is missing or not a string.
        return player.CustomProperties[PlayerPropaty] is string ? (string)player.CustomProperties[PlayerPropaty] : "";
    }

}
