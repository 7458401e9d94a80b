/*
 * Reads and writes a player's team as an int player custom property under the "Team" key.
 * TeamManager relies on it to group players, and GameStart to choose the character's team.
 */
using System.Collections;
using Photon.Realtime;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall
{
    public static class TeamPropatiesExtensions
    {
        const string TeamKey = "Team"; 

        /// <summary>
        /// A missing or non-int value reads as Independent. Enum.ToObject makes a TeamType from any
        /// int, so the type check always passes and an int that matches no named value is returned
        /// unchanged.
        /// </summary>
        public static TeamType Get_Team(this Player player)
        {
            int value;

            if(player.CustomProperties[TeamKey] is int)
            {
                value = (int)player.CustomProperties[TeamKey];
            }
            else
            {
                value = (int)TeamType.Independent;
            }
            

            if(System.Enum.ToObject(typeof(TeamType), value) is TeamType)
            {
                return (TeamType)System.Enum.ToObject(typeof(TeamType), value);
            }

            return TeamType.Independent;

        }

        public static void Set_Team(this Player player,TeamType teamType)
        {
            // Written as an int, the form Get_Team reads back.
            Hashtable customs = new Hashtable() { { TeamKey, (int)teamType} };
            player.SetCustomProperties(customs);
        }

        public static string TEAMKEY => TeamKey;
    }
}
