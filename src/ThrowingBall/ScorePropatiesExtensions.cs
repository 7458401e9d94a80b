/*
 * Keeps each member's score as a room custom property named from the team, "Score" and the member
 * id. Every client sees the same values, and they stay in the room across rejoins.
 */
using System.Collections;
using UnityEngine;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Photon.Pun;
using Hashtable = ExitGames.Client.Photon.Hashtable;


namespace ThrowingBall
{
    public static class ScorePropatiesExtensions
    {
        const string ScoreKey = "Score";

        /// <summary>
        /// The key is the team enum name plus "Score" plus the id; Red with id 2 reads "RedScore2".
        /// A missing or non-int value reads as 0. Both methods need PhotonNetwork.CurrentRoom, so
        /// they work only inside a room.
        /// </summary>
        public static int Get_Score(int scorer_id, TeamType team)
        {
            int score;
            if (PhotonNetwork.CurrentRoom.CustomProperties[team.ToString() + ScoreKey + scorer_id.ToString()] is int)
            {
                score = (int)PhotonNetwork.CurrentRoom.CustomProperties[team.ToString() + ScoreKey + scorer_id.ToString()];
            }
            else
            {
                return 0;
            }
            return score;
        }

        /// <summary>
        /// Writes the total, not an increment, so the latest write for a key is what all clients
        /// read.
        /// </summary>
        public static void Set_Score(int score_id, TeamType team,int score)
        {
            Hashtable customs = new Hashtable() { { team.ToString() + ScoreKey + score_id.ToString(), score } };
            PhotonNetwork.CurrentRoom.SetCustomProperties(customs);
        }

        public static string Get_Key => ScoreKey;
    }
}
