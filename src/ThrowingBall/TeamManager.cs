/*
 * Looks up team membership. Players are grouped by their Team player property in
 * PhotonNetwork.PlayerList order, and that order gives member ids elsewhere. Characters are
 * grouped by the team stored on their ThisCharacterPropaty.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

namespace ThrowingBall
{
    public class TeamManager : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// Team size cap. It also sets how many member ids the score totals read and how many solo
        /// score slots are created per team.
        /// </summary>
        public const int MaxPlayerCount = 3;
        /// <summary>
        /// Keeps PhotonNetwork.PlayerList order. Players with no team property count as
        /// Independent.
        /// </summary>
        public Player[] Get_TeamMembers(TeamType teamType)
        {
            Player[] players = PhotonNetwork.PlayerList;

            List<Player> team_Members = new List<Player>();
            foreach (var player in players)
            {
                if(player.Get_Team() == teamType)
                {
                    team_Members.Add(player);
                }
            }

            return team_Members.ToArray();
        }

        /// <summary>
        /// Searches the whole scene, so it returns characters of every client and any NPCs whose
        /// Setup set this team.
        /// </summary>
        public ThisCharacterPropaty[] characterPropaties(TeamType team)
        {
            List<ThisCharacterPropaty> characters = new List<ThisCharacterPropaty>();
            foreach(var character in FindObjectsOfType<ThisCharacterPropaty>())
            {
                if(character.This_Team == team)
                {
                    characters.Add(character);
                }
            }

            return characters.ToArray();
        }

        /// <summary>
        /// True only at more than 3 members: 3 gives false and 4 gives true.
        /// </summary>
        public bool IsTeamMemberOver(TeamType teamType)
        {
            Player[] players = Get_TeamMembers(teamType);
            return players.Length > MaxPlayerCount;
        }


    }
}
