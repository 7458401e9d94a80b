/*
 * Drives one runner in the race ("Game") scene. Each frame it polls Space, the "Joystick" button
 * or the left mouse button, and RunnerPushButton can also call ButtonAction directly. ButtonAction
 * runs only while the game is InGame, the runner is short of the goal and, online, the runner is
 * owned by this client. It then spawns a run effect, advances Character_Progress, plays the run
 * sound and shows a push effect. Start creates the GoalCheck at x = 40 and shares it with
 * Character_Progress.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;

public class RunApplicationService : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private AudioClip Run_AudioClip;

    // エフェクトの生成場所
    private readonly Vector3 EffectGenerationPoint = new Vector3(-8f, 7.92f, -46.5f);
    [SerializeField]
    private GameObject PushEffect;
    private readonly Vector3 RunEffectGenerationPoint = new Vector3(0, 0.03f, 0);
    [SerializeField]
    private GameObject Run_Effect;

    private Character_Progress character_Progress;
    private GameProgressionService progressionService;

    private AudioSource SE_Audiosource;
    private GoalCheck goalCheck;

    private void Start()
    {
        // Outside the race scene the component disables itself, so Update never polls input there.
        if (SceneManager.GetActiveScene().name != "Game")
        {
            enabled = false;
            return;
        }

        character_Progress = GetComponent<Character_Progress>();
        progressionService = FindObjectOfType<GameProgressionService>();
        SE_Audiosource = GameObject.Find("SE").GetComponent<AudioSource>();

        // ゴールチェック設定
        Vector3 goalPoint = this.transform.position;
        // The goal keeps the runner's own y and z; only x = 40 matters to GoalCheck.
        goalPoint.x = 40;
        goalCheck = new GoalCheck(goalPoint);
        // Character_Progress and this class share the same GoalCheck instance.
        character_Progress.GoalCheck = goalCheck;
        ScallSet();
    }

    private void Update()
    {
        Button_Push_Check();
    }

    // ボタンのプッシュを感知
    private void Button_Push_Check()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Joystick") || Input.GetMouseButtonDown(0))
        {
            ButtonAction();
        }
    }

    public void ButtonAction()
    {
        // InGame以外
        if (progressionService.This_Progression != ProgressionType.InGame)
        {
            return;
        }

        // ゴール済み
        if (goalCheck.Get_IsGoal(transform.position))
        {
            return;
        }

        // 自分のキャラクターではない場合
        if (TitleUI.network == "Online" && !this.photonView.IsMine)
        {
            return;
        }

        Vector3 generationPoint = gameObject.transform.position + RunEffectGenerationPoint;

        // エフェクトの生成
        if (TitleUI.network == "Online")
        {
            // The network instantiate loads the "RunEffect" resource on every client; the offline
            // branch only spawns locally.
            PhotonNetwork.Instantiate("RunEffect", generationPoint, Quaternion.identity, 0);
        }
        else if (TitleUI.network == "Offline")
        {
            Instantiate(Run_Effect, generationPoint, Quaternion.identity);
        }

        // 前進
        character_Progress.Walk();

        // Run!!の効果音を流す
        SE_Audiosource.PlayOneShot(Run_AudioClip);

        // ボタンを押したエフェクトの生成
        Instantiate(PushEffect, EffectGenerationPoint, Quaternion.identity);
    }

    /// <summary>
    /// プレイヤーの見た目サイズの設定
    /// </summary>
    private void ScallSet()
    {
        switch (Get_ThisRacetype())
        {
            case RaceType.Lane_2P:
                transform.localScale = new Vector3(7f, 7f, 7f);
                break;

            case RaceType.Lane_6P:
                // Offline never reaches this case, because Get_ThisRacetype returns Lane_2P for
                // it.
                if (TitleUI.network == "Offline")
                {
                    transform.localScale = new Vector3(4f, 4f, 4f);
                }

                // In the 6-lane layout the local runner is drawn at 4 and the others at 3. For
                // RaceType.None the scale stays unchanged.
                if (photonView.IsMine)
                {
                    transform.localScale = new Vector3(4f, 4f, 4f);
                }
                else
                {
                    gameObject.transform.localScale = new Vector3(3f, 3f, 3f);
                }
                break;
        }
    }

    private RaceType Get_ThisRacetype()
    {
        // 一人で遊んでいる場合は必ず2Pレーンモードで遊ぶ
        if (TitleUI.network == "Offline")
        {
            return RaceType.Lane_2P;
        }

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

    public GoalCheck Get_GoalCheck()
    {
        return goalCheck;
    }
}

/// <summary>
/// ゴール地点の判定
/// </summary>
public class GoalCheck
{
    private readonly Vector3 goalPoint;

    public GoalCheck(Vector3 goalPoint)
    {
        this.goalPoint = goalPoint;
    }

    public bool Get_IsGoal(Vector3 this_point)
    {
        // Only x is compared, so a runner at x = 40 or beyond counts as finished whatever its
        // lane.
        return this_point.x >= goalPoint.x;
    }

    public Vector3 GoalPoint => goalPoint;
}
