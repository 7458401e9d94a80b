/*
 * Holds the team and member identity carried by a thrown ball, and in online play the player who
 * created it. Setup fills all three values, while Setup_Offline sets only team and member and
 * leaves Creater as it was. A networked RPC removes the ball, and a helper plays its throw sound.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using UnityEngine;
using ThrowingBall;
using ExitGames.Client.Photon;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;


namespace ThrowingBall
{
    /// <summary>
    /// ボール制御クラス
    /// </summary>
    public class Ball : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// ボールが投げたキャラクター
        /// </summary>
        public Player Creater;

        public TeamType TeamType { get; private set; }

        public int MemberID { get; private set; }

        /// <summary>
        /// ボール生成時に実行
        /// </summary>
        public void Setup(Player creater, TeamType team, int member_id)
        {
            Creater = creater;
            TeamType = team;
            MemberID = member_id;
        }

        /// <summary>
        /// Offline balls have no Photon player, so Creater is not touched here and keeps whatever
        /// it already held.
        /// </summary>
        public void Setup_Offline(TeamType team, int member_id)
        {
            TeamType = team;
            MemberID = member_id;
        }

        /// <summary>
        /// ボールを破棄する
        /// </summary>
        [PunRPC]
        public void Destroy_ThisObject()
        {
            // As a PunRPC this runs separately on each client that receives the call, so each
            // client destroys its own copy.
            Destroy(this.gameObject);
        }

        [SerializeField]
        private AudioClip se_Throw;
        public void Play_ThrowSE()
        {
            // Needs an AudioSource on the same object. PlayOneShot lets several throw sounds
            // overlap instead of cutting each other off.
            GetComponent<AudioSource>().PlayOneShot(se_Throw);
        }
    }
}
