/*
 * Per-character data shared through the Setup RPC: name, team, member id and player type. Every
 * client then holds the same identity for the character, which scoring and the throw RPC read. The
 * push count is kept apart on each client and goes up through PlayerController.AddCounter.
 */
using UnityEngine;
using Photon.Pun;

namespace ThrowingBall
{
    public class ThisCharacterPropaty : MonoBehaviourPunCallbacks
    {
        public enum PlayerType { Player, NPC }

        public string CharacterName { get; private set; }

        public int MemberID { get; private set; }

        public TeamType This_Team{ get; private set; }
            

        private int pushCount;
        public int PushCount => pushCount;


        PlayerType this_PlayerType;

        /// <summary>
        /// Sent by the owning PlayerController to all clients. Until it arrives, MemberID and
        /// This_Team keep their default values.
        /// </summary>
        [PunRPC]
        public void Setup(TeamType team, int member_id, string character_name, PlayerType playerType)
        {
            this.CharacterName = character_name;
            this.MemberID = member_id;
            this.This_Team = team;
            this.this_PlayerType = playerType;
        }

        /// <summary>
        /// Reads the shared room score stored for this team and member id, so it shows points
        /// scored on any client.
        /// </summary>
        public int  Get_Point()
        {
            return ScorePropatiesExtensions.Get_Score(this.MemberID, this.This_Team);
        }

        public void AddPushCount(int delta_count)
        {
            pushCount += delta_count;
        }

        /// <summary>
        /// NPCs are never the local player's character, even on the client that owns their view.
        /// </summary>
        public bool IsMyCharacter()
        {
            if(this_PlayerType == PlayerType.NPC)
            {
                return false;
            }

            return photonView.IsMine;
        }


    }
}
