/*
 * Goal area for online play. When a ball leaves the trigger, this client plays the point sound and
 * destroys its local copy. A point is added only while the timer runs and only on the client whose
 * player threw the ball. Every client builds its own copy of each ball, so that one client is the
 * only one to count it.
 */
using UnityEngine;
using Photon.Pun;

namespace ThrowingBall
{
    public class Scorer : MonoBehaviourPunCallbacks
    {
        //ポイント計算を行うならchecked
        [SerializeField]
        bool PointCountMode = true;

        [SerializeField]
        AudioClip point_SE;
        AudioSource this_Audiosouce;

        TimeCounter timeCounter;

        private void Start()
        {
            timeCounter = FindObjectOfType<TimeCounter>();
            this_Audiosouce = GetComponent<AudioSource>();
        }
        /// <summary>
        /// Reacts to any collider leaving the trigger and expects it to carry a Ball component.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            this_Audiosouce.PlayOneShot(point_SE);
            var this_ball = other.GetComponent<Ball>();
            AddPoint(this_ball);
            Destroy(this_ball.gameObject);
        }

        private void AddPoint(Ball this_ball)
        {
            // With PointCountMode off, the goal still plays the sound and removes balls, but
            // scores nothing.
            if (!PointCountMode) return;
            if (timeCounter.IsLimitOver) return; //計測時間以外は獲得スコアとしてカウントしない.
            if (this_ball.Creater != PhotonNetwork.LocalPlayer) return;
            //得点を加算
            FindObjectOfType<ScoreManager>().AddScore(this_ball.MemberID, this_ball.TeamType, 1);
        }
    }
}
