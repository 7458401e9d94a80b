/*
 * Keeps the score of one team member as a team, a member id and a value. ScoreManager keeps a list
 * of these and copies each changed value into room properties.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Realtime;

namespace ThrowingBall
{
    public class Score
    {

        TeamType team;

        int id;

        int value;

        public Score(TeamType team, int character_id, int value)
        {
            this.team = team;
            this.id = character_id;
            this.value = value;
        }

        /// <summary>
        /// Adds the given amount to the value. Negative amounts lower it.
        /// </summary>
        public void Add(int delta_value)
        {
            value += delta_value;
        }


        public TeamType Team => team;
        public int ID => id;
        public int Value => value;
    }

}
