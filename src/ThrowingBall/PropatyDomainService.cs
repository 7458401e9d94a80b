/*
 * Resets the local player's Photon properties to their defaults: not ready, join type Player, team
 * Independent.
 */
using Photon.Pun;
using UnityEngine;

namespace ThrowingBall
{
    /// <summary>
    /// ルーム内のPropatyの操作を行うクラス
    /// </summary>
    public class PropatyDomainService : MonoBehaviour
    {
        /// <summary>
        /// クライアントプロパティを初期化する
        /// </summary>
        public void PlayerPropatyReset()
        {
            //初期化
            PhotonNetwork.LocalPlayer.Set_IsOK(false);
            // Resets the join type to Player, so a user who joined as a watcher is counted as a
            // player again.
            PhotonNetwork.LocalPlayer.Set_JoinPropaty(JoinType.Player);
            PhotonNetwork.LocalPlayer.Set_Team(TeamType.Independent);
        }
    }
}
