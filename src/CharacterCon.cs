/*
 * Moves one player character in the Tug_of_War scene and in the race scenes where it stays
 * enabled. It turns button presses and serial-data messages into short movement coroutines. Start
 * caches scene objects, sets the scale from scene, room and network mode, and in Tug_of_War
 * subscribes to the serial handler's data event. In tug of war each press raises pushNum, reports
 * it to TugOfWarUI (by RPC to all clients online, directly offline) and starts TugOgWarMove. In a
 * race each press starts FootRaceMove, and reaching x 40 ends the game through GameManager.
 * Online, only the client that owns the photonView acts on input. AddObject records each finished
 * runner and shows the results once all joined players are ranked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;
using TMPro;
using Countdown;

public class CharacterCon : MonoBehaviourPunCallbacks
{

    GameUI gameUI;
    GameManager gameManager;

    TugOfWarManager tugOfWarManager;
    TugOfWarUI tugOfWarUI;

    PushButtonCon pushButtoncon;
    TeamManager teamManager;

    [SerializeField]
    PhotonView _photonView;

    Animator animator;
    [SerializeField] GameObject paper_clacker;
    [SerializeField] GameObject pusheffect;
    [SerializeField] GameObject moveEffect;

    //　処理開始に関するフラグ
    bool coroutineFlag;
    /// <summary>
    /// Taken in Start from the AudioSource on the object named "SE"; used to play the run and goal
    /// clips.
    /// </summary>
    AudioSource SE;

    public AudioClip run;
    public AudioClip goal;
    public AudioClip fail;

    public float myGoalTime;

    /// <summary>
    /// Running total of this character's pulls in tug of war. The whole total is sent each time,
    /// not the increment.
    /// </summary>
    public int pushNum;

    /// <summary>
    /// Set from outside through Set_Character_Number. In the offline race, a serial message moves
    /// this character only when its first comma-separated field equals this number.
    /// </summary>
    int CharacterNumber;

    TMPro.TextMeshProUGUI bpm_Text;
    SerialHandler serialHandler;
    StepPropaty stepPropaty;

    public TMPro.TextMeshProUGUI Set_BPM_TextObject { set { bpm_Text = value; } }
    public int Set_Character_Number { set { CharacterNumber = value; } }

    // Start is called before the first frame update
    void Start()
    {

	    // In the scene named Game the component disables itself and returns before any lookup
	    // below, so Update does not run there.
	    if(SceneManager.GetActiveScene().name == "Game")
	    {
	        enabled = false;
	        return;
	    }

        // サウンド取得
        SE = GameObject.Find("SE").GetComponent<AudioSource>();

        animator = GetComponent<Animator>();
        teamManager = FindObjectOfType<TeamManager>();
        stepPropaty = FindObjectOfType<StepPropaty>();

        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            tugOfWarManager = FindObjectOfType<TugOfWarManager>();
            tugOfWarUI = FindObjectOfType<TugOfWarUI>();
            gameObject.transform.localScale = new Vector3(10, 10, 10);
        }
        else if (SceneManager.GetActiveScene().name == "Game")
        {
            gameManager = FindObjectOfType<GameManager>();
            print(gameManager.gameMode);

            gameUI = FindObjectOfType<GameUI>();
            // The scale depends on the room: rooms 1–3 use 7, and rooms 4–6 use 3. In rooms 4–6
            // the local player's own character is drawn at 4 so it stands out.
            if(PhotonManager.roomName == "Room1" || PhotonManager.roomName == "Room2" || PhotonManager.roomName == "Room3") {
                gameObject.transform.localScale = new Vector3(7, 7, 7);
            }
            else if(PhotonManager.roomName == "Room4" || PhotonManager.roomName == "Room5" || PhotonManager.roomName == "Room6") {
                gameObject.transform.localScale = new Vector3(3, 3, 3);

                if (photonView.IsMine)
                {
                    gameObject.transform.localScale = new Vector3(4, 4, 4);
                }
            }

        }

        // Offline, this character is handed to PushButtonCon so that button drives it. The scale
        // set here replaces any room-based scale set above.
        if (TitleUI.network == "Offline")
        {
            pushButtoncon = FindObjectOfType<PushButtonCon>();
            pushButtoncon.character = gameObject;

            if (SceneManager.GetActiveScene().name == "Game")
            {
                gameObject.transform.localScale = new Vector3(7, 7, 7);
            }
            else if (SceneManager.GetActiveScene().name == "Tug_of_War")
            {
                gameObject.transform.localScale = new Vector3(10, 10, 10);
            }
        }

        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            serialHandler = FindObjectOfType<SerialHandler>();
            // From here on every serial message reaches OndatadRecived, which passes it to
            // HeartRateAction.
            serialHandler.OnDataReceived += OndatadRecived;

        }
    }



    // Update is called once per frame
    void Update()
    {

        //綱引きにおける動き
        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            // GetKeyDown, GetButtonDown and GetMouseButtonDown fire once per press, so holding an
            // input counts as a single pull.
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Joystick") || Input.GetMouseButtonDown(0))
            {
                // Presses count only while gameMode is "InGame". Online, each client moves only
                // the character it owns, so every pull is counted and broadcast once.
                if (TitleUI.network == "Online" && tugOfWarManager.gameMode == "InGame")
                {



                    if (photonView.IsMine)
                    {

                        //回数に+1
                        pushNum++;
                        // The RPC goes to every client with the running total, the local player
                        // and the team, so all screens show the same counts.
                        tugOfWarUI._photonView.RPC(nameof(tugOfWarUI.PushNumText),RpcTarget.All,pushNum, PhotonNetwork.LocalPlayer, teamManager.My_Team);

                        // Team A pulls toward −x and team B toward +x. Any other team value still
                        // counts the pull but doesn't move the character.
                        if (TitleUI.team == "A")
                        {
                            //みんなの家が左
                            StartCoroutine(TugOgWarMove(-3));

                        }
                        else if (TitleUI.team == "B")
                        {

                            //みんなの家が右
                            StartCoroutine(TugOgWarMove(3));
                        }
                    }

                }

                else if (TitleUI.network == "Offline" && tugOfWarManager.gameMode == "InGame")
                {
                    // Offline there is one side only, so every pull goes toward −x.
                    pushNum++;
                    tugOfWarUI.PushNumText(pushNum);
                    //みんなの家が左
                    StartCoroutine(TugOgWarMove(-3));
                }
            }
        }

        //かけっこ動き
        else
        {

            //ゴールしたらSE流す
            if (gameManager.gameMode == "InGame" && gameObject.transform.position.x >= 40)
            {
                // Online, the owner's copy calls GameEnd. Other players' copies of this character
                // call it too when TitleUI.playerFlag is false. Offline, a goal sets the win
                // result, plays the goal sound and spawns two clackers at fixed positions before
                // ending the game.
                if (TitleUI.network == "Online")
                {
                    if (photonView.IsMine)
                    {
                        gameManager.GameEnd();
                    }
                    else if (TitleUI.playerFlag == false)
                    {
                        gameManager.GameEnd();
                    }
                }
                else
                {

                    GameManager.whichWin = "MyWin";

                    SE.PlayOneShot(goal);
                    Instantiate(paper_clacker, new Vector3(-80.3f, 47.4f, -74.6f), Quaternion.Euler(0, -268, -20));
                    Instantiate(paper_clacker, new Vector3(50.8f, 47.4f, -74.6f), Quaternion.Euler(0, -480, -37));
                    gameManager.GameEnd();
                }
            }


            //ゴールライン超えた場合
            if (gameObject.transform.position.x >= 40)
            {
                // Clamps the runner to the goal line. x 40 still meets the >= 40 test above, so
                // the goal check keeps seeing the finish on later frames.
                gameObject.transform.position = new Vector3(40, gameObject.transform.position.y, gameObject.transform.position.z);
            }

            if (gameManager.gameMode == "InGame")
            {
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Joystick") || Input.GetMouseButtonDown(0))
                {

                    if (TitleUI.network == "Online")
                    {
                        if (photonView.IsMine)
                        {
                            StartCoroutine(FootRaceMove());
                        }
                    }
                    else
                    {
                        StartCoroutine(FootRaceMove());
                    }

                    // The run sound plays on every press while InGame, whether or not this copy of
                    // the character moved.
                    SE.PlayOneShot(run);
                }
            }
        }
    }

    //綱引き用メソッド
    void OndatadRecived(string message)
    {
        // Parsing errors in the message are caught and logged as warnings, so a bad message
        // doesn't throw back into the serial handler.
        try
        {
            HeartRateAction(message);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    void HeartRateAction(string message)
    {
        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            // Messages that arrive outside "InGame" are dropped and not counted.
            if (tugOfWarManager.gameMode != "InGame")
            {
                return;
            }
            if (TitleUI.network == "Online")
            {
                if (photonView.IsMine)
                {

                    pushNum++;
                    // Same handling as a pressed button: the running total goes by RPC to all
                    // clients, then the character moves toward its team's side.
                    tugOfWarUI._photonView.RPC(nameof(tugOfWarUI.PushNumText), RpcTarget.All, pushNum, PhotonNetwork.LocalPlayer, teamManager.My_Team);

                    if (TitleUI.team == "A")
                    {
                        //みんなの家が左
                        StartCoroutine(TugOgWarMove(-3));

                    }
                    else if (TitleUI.team == "B")
                    {

                        //みんなの家が右
                        StartCoroutine(TugOgWarMove(3));
                    }
                }

            }
            else
            {
                pushNum++;
                tugOfWarUI.PushNumText(pushNum);
                // Logs the first comma-separated field of the message, the player number.
                Debug.Log(message.Split(',')[0] + "P動かす");
                //みんなの家が左
                StartCoroutine(TugOgWarMove(-3));
            }


        }
        else
        {
            if (gameManager.gameMode != "InGame")
            {
                return;
            }

            if (TitleUI.network == "Online")
            {
                if (photonView.IsMine)
                {
                    StartCoroutine(FootRaceMove());
                }
            }
            else
            {

                string[] str = message.Split(',');
                //数値に対応しているか
                if (CharacterNumber != int.Parse(str[0]))
                {
                    return;

                }
                Debug.Log(str[0] + "P動かす");
                StartCoroutine(FootRaceMove());
            }

        }

    }

    public IEnumerator TugOgWarMove(int step)
    {
        // coroutineFlag drops any call made while a pull is still animating, so fast presses don't
        // stack moves. pushNum is raised before this call, so those presses still count.
        if (!coroutineFlag)
        {
            coroutineFlag = true;

            //エフェクト再生
            Vector3 effectPoint = gameObject.transform.position - new Vector3(0, 0.045f, 0);
            // Online, the pull effect is spawned through PhotonNetwork so every client sees it.
            // Offline, a local prefab is used. The push effect below is always local.
            if (TitleUI.network == "Online")
            {
                PhotonNetwork.Instantiate("PullofTugEffect", effectPoint, Quaternion.identity);
            }
            else if (TitleUI.network == "Offline")
            {
                Instantiate(moveEffect, effectPoint, Quaternion.identity);
            }
            var pusheft = Instantiate(pusheffect, new Vector3(0, 7.92f, 24.8f), Quaternion.identity);
            pusheft.transform.localScale = new Vector3(30, 30, 30);

            animator.SetInteger("Animate", 2);

            Vector3 startPos = transform.position;
            float PosX = transform.position.x + step;

            // The curve goes out to start + step at 0.15 s and back to start at 0.3 s, so a pull
            // is a jerk that returns. For example, x 0 with step −3 goes 0 → −3 → 0.
            AnimationCurve anim = new AnimationCurve();
            float moveTime = 0.3f;    // 移動にかかる時間
            float time = 0.0f;       // 時間計測用

            anim.AddKey(new Keyframe(0, startPos.x));
            anim.AddKey(new Keyframe(moveTime / 2, PosX));
            anim.AddKey(new Keyframe(moveTime, startPos.x));

            while (true)
            {
                time += Time.deltaTime;
                gameObject.transform.position = new Vector3
                    (anim.Evaluate(time), gameObject.transform.position.y, gameObject.transform.position.z);
                if (time > moveTime)
                {

                    break;
                }
                yield return null;
            }

            // Cleared only after the loop finishes, which lets the next pull start.
            coroutineFlag = false;
        }
    }
    /// <summary>
    /// Each call moves the runner forward by 87 / step count over 0.2 s, so the step count sets how
    /// many presses cover the course. For example, a count of 29 gives 3 units per press. Each call
    /// starts from the current position.
    /// </summary>
    [PunRPC]
    public IEnumerator FootRaceMove()
    {

        Instantiate(pusheffect, new Vector3(-8, 7.92f, -46.5f), Quaternion.identity);
        animator.SetInteger("Animate", 2);

        Vector3 startPos = transform.position;
        float PosX = transform.position.x + (87f / stepPropaty.Get_StepCount());

        AnimationCurve anim = new AnimationCurve();
        float moveTime = 0.2f;    // 移動にかかる時間
        float time = 0.0f;       // 時間計測用

        anim.AddKey(new Keyframe(0, startPos.x));
        anim.AddKey(new Keyframe(moveTime, PosX));

        while (true)
        {
            time += Time.deltaTime;
            gameObject.transform.position = new Vector3
                (anim.Evaluate(time), gameObject.transform.position.y, gameObject.transform.position.z);

            if (time > moveTime)
            {
                break;
            }
            yield return null;
        }
    }

    [PunRPC]
    void AddObject(Player goal_player, float time)
    {

        // A record is added in the order the RPCs arrive on this client, so rank.Count is the
        // finishing place of this runner.
        RunnerRecord record = new RunnerRecord(goal_player, time);
        gameManager.rank.Add(record);
        gameManager.goalTime.Add(record.playTime);
        // Asks only the master client to rebuild the rank text.
        gameUI.photonView.RPC("RankText", PhotonNetwork.MasterClient);

        int playerCount = FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerCount();

        //1位
        if (gameManager.rank.Count == 1)
        {
            Instantiate(paper_clacker, new Vector3(-80.3f, 47.4f, -74.6f), Quaternion.Euler(0, -268, -20));
            Instantiate(paper_clacker, new Vector3(50.8f, 47.4f, -74.6f), Quaternion.Euler(0, -480, -37));
        }

        //ゴールした数がプレイヤー数と同じならゲーム終わり
        if (gameManager.rank.Count == playerCount)
        {
            gameManager.Stop_TimeCout();
            gameUI.ResultButton();
        }
    }

    public void CharaDestroy()
    {
        // Removes this networked character through Photon rather than with a local Destroy.
        PhotonNetwork.Destroy(gameObject);
    }
    //押すボタンコントローラー設定
    public void PushButtonCon()
    {
        if (TitleUI.network == "Offline")
        {
            pushButtoncon = FindObjectOfType<PushButtonCon>();
            pushButtoncon.character = gameObject;
        }
        else
        {
            if (photonView.IsMine)
            {
                pushButtoncon = FindObjectOfType<PushButtonCon>();
                pushButtoncon.character = gameObject;
            }
        }
    }

    public string Get_OwnerName()
    {
        return photonView.Owner.NickName;
    }

}
