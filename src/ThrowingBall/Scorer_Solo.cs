/*
 * Goal area for solo play. Each ball leaving the trigger plays the point sound, adds one point to
 * the ball's team and member in ScoreManager_Solo and destroys the ball. There is no timer or
 * owner check.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;

namespace ThrowingBall
{
    public class Scorer_Solo : MonoBehaviour
    {
        //構成情報をScoremanagerに渡し、スコアを格納してもらい、成績情報を渡す.

        [SerializeField]
        AudioClip point_SE;

        AudioSource this_Audiosouce;



        private void Start()
        {
            this_Audiosouce = GetComponent<AudioSource>();
        }
        private void OnTriggerExit(Collider other)
        {
            this_Audiosouce.PlayOneShot(point_SE);
            var this_ball = other.GetComponent<Ball>();
            FindObjectOfType<ScoreManager_Solo>().AddScore(1, this_ball.MemberID, this_ball.TeamType);
            Destroy(this_ball.gameObject);
        }
    }

}
