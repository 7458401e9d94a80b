/*
 * Moves the local player's runner one stride toward the goal each time Walk is called, either
 * directly or as a Photon RPC. The stride is the x distance from the spawn point to the goal,
 * divided by the step count taken from the scene's step-number service. After every stride the
 * goal check decides whether the runner has arrived. Offline, arrival ends the race as a player
 * win; online, the finish time is sent to the master client for ranking. GoalCheck must be
 * assigned before the first Walk, because each stride reads its goal point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class Character_Progress : MonoBehaviourPunCallbacks
{
    private Coroutine coroutine;
    private BaseGameEndDomainService baseGameEnd;
    private BaseStepNumber_ToGoal stepNumber_ToGoal;
    private GoalCheck goalCheck;
    private Vector3 startPoint;
    private Vector3 moved_Position;

    void Start()
    {
        if (TitleUI.network == "Offline")
        {
            this.baseGameEnd = FindObjectOfType<RaceGameEndService_Offline>();
            this.stepNumber_ToGoal = FindObjectOfType<StepNumber_ToGoal_Offline>();
        }
        else if (TitleUI.network == "Online")
        {
            this.baseGameEnd = FindObjectOfType<RaceGameEndService_Online>();
            this.stepNumber_ToGoal = FindObjectOfType<StepNumber_ToGoal_Online>();  
        }

        // The spawn position is captured once, so every stride is computed from the whole
        // start-to-goal distance rather than from the current position.
        this.startPoint = this.gameObject.transform.position;

        // Replaces the default of 20 with the service's count; TitleUI.network must be Offline or
        // Online, or no service is assigned.
        Steps = stepNumber_ToGoal.StepNumber.Value;
    }

    public GoalCheck GoalCheck { set => goalCheck = value; }  

    [PunRPC]
    public void Walk()
    {
        // Each stride starts from the current local position, so completing the interrupted stride
        // first keeps every press worth one full stride.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            // 途中で止めた一歩は移動先まで進める
            this.transform.localPosition = moved_Position;
        }

        coroutine = StartCoroutine(Wark_Coroutine());
    }

    private IEnumerator Wark_Coroutine()
    {
        // Steps is truncated by the int cast, so 20.7 becomes 20; with start x 0 and goal x 100
        // that gives a stride of 5 units.
        StepLenge stepLenge = new StepLenge(
            startPoint,
            goalCheck.GoalPoint,
            (int)Steps);
        float stride = stepLenge.Stride;

        AnimationCurve animation = new AnimationCurve();

        float move_time = 0.2f;

        float delta_time = 0;

        float start_move_time = 0;

        var localPosition = this.transform.localPosition;

        var moved_relativePosition = new Vector3(localPosition.x + stride, localPosition.y, localPosition.z);
        // Stored before animating so that an interrupting Walk can jump straight to this target.
        moved_Position = moved_relativePosition;

        animation.AddKey(new Keyframe(start_move_time, localPosition.x));
        animation.AddKey(new Keyframe(move_time,  moved_relativePosition.x));

        while (delta_time <= move_time)
        {
            delta_time += Time.deltaTime;

            this.gameObject.transform.localPosition = new Vector3(animation.Evaluate(delta_time), localPosition.y, localPosition.z);
            yield return null;
        }

        // The goal test uses the world position, while the stride itself is applied in local
        // coordinates.
        if (goalCheck.Get_IsGoal(transform.position))
        {
            if (TitleUI.network == "Offline")
            {
                var RaceEnd_service = FindObjectOfType<RaceGameEndService_Offline>();

                RaceEnd_service.GameEnd();

                RaceEnd_service.Set_WinnerPlayer(PlayerType.Player);
            }
            else if (TitleUI.network == "Online")
            {
                var RaceEnd_service = FindObjectOfType<RaceGameEndService_Online>();

                var playTimeKepper = FindObjectOfType<PlayTimeKepper>();

                // The play time and the local Player go only to the master client, which collects
                // and ranks all finishers.
                RaceEnd_service.photonView.RPC("Registration_GoalRunner", RpcTarget.MasterClient, playTimeKepper.PlayTime, PhotonNetwork.LocalPlayer);
            }
        }
    }

    public class StepLenge
    {
        private float couse_Length;

        private float stride;

        public StepLenge(Vector3 start_point, Vector3 goal_point, int steps)
        {
            this.couse_Length = goal_point.x - start_point.x;
            this.stride = this.couse_Length / steps;
        }

        public float Couse_Length { get => couse_Length;  }

        public float Stride { get => stride; }
    }

    private float Steps = 20;
    public float StepCount {
        set
        {
            this.Steps = value;
        }
        // The setter is public but the getter is private, so other code can change the step count
        // but not read it back.
        private get
        {
            return Steps;
        }
    }
}
