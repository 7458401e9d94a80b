/*
 * Online scoring. Each client keeps a local Score entry for its own character and writes changes
 * to room custom properties, which are the shared source for team totals. At the end,
 * ResultPoint_Output counts both totals up on screen and then passes the winning team, or
 * Independent on a tie, to GameEnd.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using Photon.Realtime;
using ExitGames.Client.Photon;

namespace ThrowingBall
{
    public class ScoreManager : MonoBehaviourPunCallbacks
    {

        List<Score> scores = new List<Score>();

        UIController uiController;

        private void Start()
        {
            uiController = FindObjectOfType<UIController>();
        }

        /// <summary>
        /// 得点を加算するscoreインスタンスを後で生成するため、idとチーム情報のみのScoreを保存し、後で得点を加算できるようにする.
        /// </summary>
        public void Add_ScoreList(TeamType team, int scorer_id)
        {
            Score score = new Score(team, scorer_id, 0);
            scores.Add(score);

            Debug.Log(string.Format("{0} : {1}",team,scorer_id));

        }

        /// <summary>
        /// Adds the amount to every entry with this team and id, then writes the new value to the
        /// room. No matching entry means no change and no write.
        /// </summary>
        public void AddScore(int scorer_id, TeamType team, int add_score)
        {
            foreach (var score in scores)
            {
                if (score.Team == team && score.ID == scorer_id)
                {
                    score.Add(add_score);
                    ScorePropatiesExtensions.Set_Score(score.ID, team,score.Value);
                }
            }
        }

        /// <summary>
        /// Adds up the room scores for member ids 0 to MaxPlayerCount-1. For example, if Red has 2,
        /// 0 and 5, the total is 7. Ids outside that range, such as -1, are never counted.
        /// </summary>
        public int Get_TeamScore(TeamType team)
        {
            int has_ScoreValue_memberCount = TeamManager.MaxPlayerCount; //チームが保有しているmemberIDの最大数.

            int sum_score = 0;

            for (int member_id = 0; member_id < has_ScoreValue_memberCount; member_id++)
            {
                sum_score += ScorePropatiesExtensions.Get_Score(member_id, team);
            }

            return sum_score;
        }

        public void ResultPoint_Output()
        {
            StartCoroutine(PointUpdate());
        }

        /// <summary>
        /// Totals are read once at the start. Each tick raises each shown number by one until it
        /// reaches its total, with 0.1 seconds between ticks. For example, red 7 and white 4 take
        /// seven ticks, and white stops at 4 after the fourth.
        /// </summary>
        IEnumerator PointUpdate()
        {
            int red_point = Get_TeamScore(TeamType.Red);
            int white_point = Get_TeamScore(TeamType.White);

            int red_display_point = 0;
            int white_display_point = 0;

            while (red_display_point < red_point || white_display_point < white_point){

                if (red_display_point < red_point) 
                {
                    red_display_point++;
                }
                if (white_display_point < white_point)
                {
                    white_display_point++;
                }


                uiController.Set_ResultScore(red_display_point.ToString(), TeamType.Red);
                uiController.Set_ResultScore(white_display_point.ToString(), TeamType.White);


                yield return new WaitForSeconds(0.1f);
            }


            // Independent marks a draw: it stays set when both totals are equal.
            TeamType win_team = TeamType.Independent;

            if(red_point > white_point)
            {
                win_team = TeamType.Red;
            }else if(white_point > red_point)
            {
                win_team = TeamType.White;
            }


            FindObjectOfType<ThrowingBallGameAplicationService>().GameEnd(win_team);

        }
    }

}
