/*
 * Offline scoring for both teams. Start creates one entry for each pair of team value 0 or 1 and
 * member id 0 to 2, which exactly fills the six-slot array. Scorer_Solo adds points here, and the
 * live score text is refreshed after each one. ResultPoint_Output is a coroutine the caller must
 * start; it counts the totals up on screen and then gives the result to
 * SoloGameApplicationService.GameEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ThrowingBall
{
    public class ScoreManager_Solo : MonoBehaviour
    {
        public Score[] ScoreArray => scores;
        private Score[] scores = new Score[6];
        private UIController uiController;

        private void Start()
        {
            uiController = FindObjectOfType<UIController>();

            int index  = 0;
            // 2 team values times MaxPlayerCount (3) gives 6 entries, the array length. A larger
            // MaxPlayerCount would need a bigger array.
            for (int team_value = 0; team_value < 2; team_value++)
            {
                for (int member_id = 0; member_id < TeamManager.MaxPlayerCount; member_id++)
                {
                    // Team values 0 and 1 are turned into TeamType values. Which teams exist here
                    // depends on the order of the TeamType enum.
                    var get_team = (TeamType)System.Enum.ToObject(typeof(TeamType),team_value);
                   
                    // This is the nested ScoreManager_Solo.Score, whose constructor takes the
                    // value first, then the team and then the id.
                    scores[index] = new Score(0, get_team, member_id);
                    index++;
                }
            }
        }

        /// <summary>
        /// Adds to every entry matching the team and member id, then always refreshes both team
        /// totals on screen, even when no entry matched.
        /// </summary>
        public void AddScore(int delta_value,int member_id, TeamType team)
        {
            foreach (var p in scores)
            {
                if(p.This_Team == team &&  p.MemberID == member_id)
                {
                    p.AddScore(delta_value);
                }
            }

            Update_Text();
        }


        /// <summary>
        /// Push counts are only stored here, on each entry, and are readable through ScoreArray.
        /// </summary>
        public void AddPushCount(int delta_value, int member_id, TeamType team)
        {
            foreach (var score in scores)
            {
                if(score.MemberID == member_id && score.This_Team == team)
                {
                    score.AddPushCount(delta_value);
                }

            }
        }

        private void Update_Text()
        {
            int red_point = GetScore(TeamType.Red);
            int white_point= GetScore(TeamType.White);

            uiController.Set_RedScoreText(red_point.ToString());
            uiController.Set_WhiteScoreText(white_point.ToString());
        }

        /// <summary>
        /// Totals are read once. Each 0.1-second tick moves each shown value up by one until both
        /// match their totals. For example, 3 against 5 shows 3:5 after five ticks and gives White
        /// as the winner.
        /// </summary>
        public IEnumerator ResultPoint_Output()
        {
            int red_point = GetScore(TeamType.Red);
            int white_point = GetScore(TeamType.White);

            int display_redpoint = 0;
            int display_whitepoint = 0;

            while (red_point != display_redpoint || white_point != display_whitepoint)
            {

            if (display_redpoint < red_point)
            {
                display_redpoint++;
            }
            if (display_whitepoint < white_point)
            {
                display_whitepoint++;
            }


                uiController.Set_ResultScore(display_redpoint.ToString(), TeamType.Red);
                uiController.Set_ResultScore(display_whitepoint.ToString(), TeamType.White);

            yield return new WaitForSeconds(0.1f);
            }

            // Stays Independent when the totals are equal.
            TeamType win_team = TeamType.Independent;

            if (red_point > white_point)
            {
                win_team = TeamType.Red;
            }
            else if (red_point < white_point)
            {
                win_team = TeamType.White;
            }

            FindObjectOfType<SoloGameApplicationService>().GameEnd(win_team);
          

        }


        /// <summary>
        /// Adds the values of all entries for the team. For example, entries with 1, 4 and 0 give
        /// 5.
        /// </summary>
        private int GetScore(TeamType team)
        {
            int score = 0;
            foreach (var p in scores)
            {
                if (p.This_Team == team)
                {
                    score += p.Value;
                }
            }
            return score;
        }

        /// <summary>
        /// Offline score entry that also tracks a push count. Only ScoreManager_Solo creates these.
        /// </summary>
        public class Score
        {
            int push;
            int value;
            TeamType this_Team;

            int memberID;
            public Score(int value, TeamType team, int id)
            {
                this.value = value;
                this.this_Team = team;
                this.memberID = id;
            }

            public void AddScore(int delta)
            {
                value += delta;
            }

            public void AddPushCount(int delta)
            {
                push += delta;
            }




            public int Push => push;
            public int Value => value;
            public TeamType This_Team => this_Team;
            public int MemberID => memberID;
        }
    }




}
