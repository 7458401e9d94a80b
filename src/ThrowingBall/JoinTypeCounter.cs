/*
 * Keeps the room's player-count property equal to the number of members whose join type is Player,
 * so watchers are excluded. The master client recomputes the count when this object starts and
 * whenever someone enters or leaves. Get_Players filters PhotonNetwork.PlayerList by each member's
 * join property.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ThrowingBall;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall
{
    /// <summary>
    /// ゲームルーム内の参加者人数をカウントする
    /// </summary>
    public class JoinTypeCounter : MonoBehaviourPunCallbacks
    {
        private void Start()
        {
            // Only the master writes the count, so the room property has a single writer.
            if (PhotonNetwork.IsMasterClient == false) return;

            //PlayerCountを設定するための処理
            int result = Get_Players(JoinType.Player).Length;
            PhotonNetwork.CurrentRoom.Set_PlayerCount(result);
        }

        /// <summary>
        /// JoinTypeに当てはまる値のプレイヤーを返すメソッド
        /// </summary>
        public Player[] Get_Players(JoinType joinType)
        {
            Player[] players = PhotonNetwork.PlayerList;

            List<Player> result = new List<Player>();
            foreach (var player in players)
            {
                // A member with no stored join property reads as the enum value 0 (see
                // Get_JoinPropaty).
                if(player.Get_JoinPropaty() == joinType)
                {
                    result.Add(player);
                }
            }

            return result.ToArray();
        }

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            if (PhotonNetwork.IsMasterClient == false) return;
            //PlayerType数のカウント
            int numPlayerTypes = Get_Players(JoinType.Player).Length;

            // Recounts from the full list instead of adding one, so the count stays correct
            // whatever type the new member has.
            PhotonNetwork.CurrentRoom.Set_PlayerCount(numPlayerTypes);
        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            if(PhotonNetwork.IsMasterClient == false) return;
            //PlayerType数のカウント
            int numPlayerTypes = Get_Players(JoinType.Player).Length;

            // The list is re-read inside the callback, so the count reflects the room after the
            // departure.
            PhotonNetwork.CurrentRoom.Set_PlayerCount(numPlayerTypes);
        }
    }
}
