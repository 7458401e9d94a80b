/*
 * Drives a computer-controlled opponent in two scenes, choosing its behaviour from the active
 * scene name on every frame. In the race scene it advances along x in short animated hops at
 * random intervals. Once it reaches x = 40 while the game is in progress, it ends the race as a
 * CPU win through the offline end service. In the tug-of-war scene it bumps itself and asks the
 * TugOfWarManager to shift toward its team at random intervals, reporting each pull count to the
 * UI. The static Strength, shared by every CPU and also read by the end screens, sets how short
 * those intervals are.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using ExitGames.Client.Photon;
using Random = UnityEngine.Random;

public class CPUCon : MonoBehaviour
{
    [SerializeField] GameObject MoveEffect;
    GameManager gameManager;
    TugOfWarManager tugOfWarManager;
    TugOfWarUI tugofwar_UI;

    Animator animator;
    StepNumber_ToGoal_Offline stepNumber_ToGoal;
    /// <summary>
    /// Indexed by Strength together with array_MinRangeValue, and higher strength gives shorter
    /// waits: Strength 0 waits 4 to 5 seconds between moves, while Strength 4 waits 0.2 to 1
    /// second.
    /// </summary>
    private float[] array_MaxRangeValue = new float[] { 5, 4, 3, 2, 1};
    private float[] array_MinRangeValue = new float[] { 4, 3, 2, 1, 0.2f};
    GameProgressionService progressionService;
    AudioSource SE;
    public AudioClip fail;

    public string team;
    public int PositionNumber {  get; set; }
    /// <summary>
    /// Static, so every CPU instance and the end screens read the same value; it must be 0 to 4 to
    /// index the range arrays.
    /// </summary>
    public static int Strength { get; set; }

    private float time = 0;

    /// <summary>
    /// Seconds to wait before the next move; starting at 0 makes the first move happen on the first
    /// in-game frame.
    /// </summary>
    private float rand = 0;
    private float maxrange;
    private float minrange;

    /// <summary>
    /// Counts this CPU's tug-of-war pulls; it only ever increases, and the running total is sent to
    /// the UI with the team and position.
    /// </summary>
    private int push_Counter; 

    // Start is called before the first frame update
    void Start()
    {
        tugofwar_UI = FindObjectOfType<TugOfWarUI>();

        progressionService = FindObjectOfType<GameProgressionService>();

        SE = GameObject.Find("SE").GetComponent<AudioSource>();

        animator = GetComponent<Animator>();

        stepNumber_ToGoal = FindObjectOfType<StepNumber_ToGoal_Offline>();

        maxrange = array_MaxRangeValue[Strength];

        minrange = array_MinRangeValue[Strength];

        // Scale and manager lookup depend on the scene, and only the matching manager is found, so
        // gameManager stays unset in the tug-of-war scene and tugOfWarManager stays unset in the
        // race scene.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            gameManager = FindObjectOfType<GameManager>();

            this.gameObject.transform.localScale = new Vector3(7, 7, 7);
        }
        else if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            tugOfWarManager = FindObjectOfType<TugOfWarManager>();

            this.gameObject.transform.localScale = new Vector3(10, 10, 10);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name == "Game")
        {
            // While the progression stays InGame and the CPU is at or past x = 40, this block runs
            // every frame. GameEnd is called before Set_WinnerPlayer, so the end buttons and state
            // are set before the losing text appears.
            if (progressionService.This_Progression == ProgressionType.InGame && this.gameObject.transform.position.x >= 40)
            {
                GameManager.whichWin = "CPUWin";

                SE.PlayOneShot(fail);

                var raceEnd = FindObjectOfType<RaceGameEndService_Offline>();
                raceEnd.GameEnd();
                raceEnd.Set_WinnerPlayer(PlayerType.CPU);
            }

            if (progressionService.This_Progression == ProgressionType.InGame)
            {
                time += Time.deltaTime;

                // The timer resets to 0 and a new random wait between minrange and maxrange is
                // drawn before the hop starts, so each wait is measured from this move.
                if (time > rand)
                {
                    time = 0;

                    rand = UnityEngine.Random.Range(minrange, maxrange);

                    StartCoroutine(this.FootRaceMove());

                    this.animator.SetInteger("Animate", 2);
                }
            }
        }
        else if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            if (tugOfWarManager.gameMode == "InGame")
            {
                time += Time.deltaTime;

                if (time > rand)
                {
                    push_Counter++;

                    tugofwar_UI.PushNumText(push_Counter, team, PositionNumber);

                    time = 0;

                    rand = Random.Range(minrange, maxrange);

                    // Team A pulls toward negative x and team B toward positive x; any other team
                    // string still counts a pull and animates but moves nothing.
                    if (team == "A")
                    {
                        StartCoroutine(TugOgWarMove(-3));

                        // The manager's coroutine is started by name, so it must have a coroutine
                        // method called Move that accepts this int.
                        tugOfWarManager.StartCoroutine("Move",-2);
                    }
                    else if (team == "B")
                    {
                        StartCoroutine(TugOgWarMove(3));

                        tugOfWarManager.StartCoroutine("Move", 2);
                    }

                    this.animator.SetInteger("Animate", 2);
                }
            }
        }
    }

    private IEnumerator FootRaceMove()
    {
        var position = transform.position;

        // Each hop adds 87 divided by the step count; with StepNumber 20 that is 4.35 units,
        // covered in 0.2 seconds.
        float nextX = this.transform.position.x + ((87f / this.stepNumber_ToGoal.StepNumber.Value));

        AnimationCurve anim = new AnimationCurve();

        float moveTime = 0.2f;

        float time = 0;

        // A two-key curve moves x smoothly from the current value to nextX over moveTime; y and z
        // are read again each frame and left unchanged.
        anim.AddKey(new Keyframe(0, position.x));
        anim.AddKey(new Keyframe(moveTime, nextX));

        while (true)
        {
            time += Time.deltaTime;

            this.gameObject.transform.position = new Vector3(anim.Evaluate(time), this.gameObject.transform.position.y, this.gameObject.transform.position.z);

            // The position is written before this check, so the last frame evaluates the curve at
            // a time just past moveTime.
            if (time > moveTime)
            {
                break;
            }
            yield return null;
        }
    }

    public IEnumerator TugOgWarMove(int step)
    {
        // The effect spawns 0.045 units below the character's position.
        var gameobject_Position = this.gameObject.transform.position - new Vector3(0, 0.045f);

        Instantiate(this.MoveEffect, gameobject_Position, Quaternion.identity);

        this.animator.SetInteger("Animate", 2);

        var position = transform.position;

        float nextX = this.transform.position.x + step;

        AnimationCurve anim = new AnimationCurve();

        float moveTime = 0.3f;

        float time = 0;

        anim.AddKey(new Keyframe(0, position.x));
        // Three keys send x out by step at the halfway point and back to the start at 0.3 seconds,
        // so this coroutine leaves the character's x unchanged; the team-wide shift is requested
        // separately from the manager.
        anim.AddKey(new Keyframe(moveTime /2, nextX));
        anim.AddKey(new Keyframe(moveTime, position.x));

        while (true)
        {
            time += Time.deltaTime;

            this.gameObject.transform.position = new Vector3(anim.Evaluate(time), this.gameObject.transform.position.y, this.gameObject.transform.position.z);

            if (time > moveTime)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Only plays the failure sound; it does not end the game.
    /// </summary>
    public void CPUWin()
    {
        SE.PlayOneShot(fail);
    }
}
