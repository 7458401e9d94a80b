/*
 * Drives an online CPU character. The Setup RPC, sent buffered to all clients, caches components
 * and stores the throw-force range. On the owner it also sends buffered RPCs that set up the team
 * and character properties, and every client registers the NPC with ScoreManager. The owner's
 * Update waits a random 3 to 5 seconds, then broadcasts Action with a random force, so every
 * client throws the ball, applies the jump and counts the push. The name label is turned to the
 * camera on every client.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using UnityEngine;
using ThrowingBall;
using TMPro;
using ExitGames.Client.Photon;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall
{
    [RequireComponent(typeof(ThisCharacterPropaty))]
    public class NPCController : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// 自身のキャラクター表示名
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI characterName;

        private BallThrow ballThrow;
        private Rigidbody this_Rigidbody;
        private ThisCharacterPropaty propatyClass;
        private float x_MaxValue;
        private float x_MinValue;
        /// <summary>
        /// ジャンプの強さ
        /// </summary>
        private const float y_Value = 500;

        /// <summary>
        /// これはボールの名前からとる
        /// プレイヤーが作成するべきではない
        /// </summary>

        private const string str_RedBallName = "Prefab/ThrowingBall_Red";

        private const string str_WhiteBallName = "Prefab/ThrowingBall_White";

        private float delta;

        private float this_Span;

        private const float maxSpan = 5;

        private const float minSpan = 3;

        private const float jump_force = 500;

        /// <summary>
        /// 異なった身長で実行するためのSetUp
        /// </summary>
        [PunRPC] 
        public void Setup(float x_maxforce, float x_minforce,TeamType team,int team_id)
        {
            //初期化
            ballThrow = GetComponent<BallThrow>();
            this_Rigidbody = GetComponent<Rigidbody>();
            propatyClass = GetComponent<ThisCharacterPropaty>();
            x_MaxValue = x_maxforce;
            x_MinValue = x_minforce;

            //ボールの生成を行う場合にはプレハブのパスを指定する必要がある
            // Setup runs on every client, so only the owner sends the setup RPCs: once, for every copy.
            if (photonView.IsMine)
            {
                switch (team) {
                    case TeamType.Red:
                        // Calls the RPC named "SetUp" by string. Red and White send the same call,
                        // and any other team sends nothing.
                        photonView.RPC("SetUp", RpcTarget.AllBuffered, team);
                        break;
                    case TeamType.White:
                        photonView.RPC("SetUp", RpcTarget.AllBuffered, team);
                        break;
                }
            }

            // Float overload, so the first throw comes after a random 3 to 5 seconds.
            this_Span = Random.Range(minSpan, maxSpan);

            //ScoreManagerにNPCの追加を知らせる
            if (photonView.IsMine)
            {
                // Buffered for every copy, carrying the team, id, the name "NPC" and the NPC
                // player type.
                photonView.RPC(nameof(propatyClass.Setup), RpcTarget.AllBuffered, team, team_id, "NPC",
                    ThisCharacterPropaty.PlayerType.NPC); ;
            }
            var scoreManager = FindObjectOfType<ScoreManager>();
            // Runs on every client, not only the owner, so each client's ScoreManager gets its own
            // entry.
            scoreManager.Add_ScoreList(team, team_id);

            characterName.text = "CPU";
            // Mirrors the label horizontally to match the LookAt toward the camera in Update.
            characterName.transform.localScale = new Vector3(-1, 1, 1);
        }

        /// <summary>
        /// Other code can stop the owner's throws by setting this to false. Only this class reads
        /// it.
        /// </summary>
        public bool IsThrowing { private get; set; } = true;

        private void Update()
        {
            // Rotates the label's parent on every client, before the owner check.
            characterName.transform.parent.LookAt(Camera.main.transform);

            // Only the owner times throws, so each throw is decided once and broadcast.
            if (photonView.IsMine == false) return;
            if (IsThrowing == false) return;

            delta += Time.deltaTime;
            // For example, with a span of 3.7, a throw fires on the first frame the total passes
            // 3.7. delta then resets to 0, dropping any leftover time, and a new span is drawn.
            if (delta > this_Span)
            {
                delta = 0;
                float force = Random.Range(x_MinValue, x_MaxValue);
                // AllViaServer routes the call through the server to everyone, the owner included,
                // so all clients run Action in the same order.
                photonView.RPC(nameof(Action),RpcTarget.AllViaServer,force);
                this_Span = Random.Range(minSpan, maxSpan);
            }
        }

        [PunRPC]
        private void Action(float force)
        {
            ballThrow.Throw(force, propatyClass.This_Team, propatyClass.MemberID);
            // Applies a fixed upward force of 500 as a jump on each throw.
            this_Rigidbody.AddForce(Vector3.up * y_Value);
            propatyClass.AddPushCount(1);
        }

        [PunRPC]
        public void SetFaceToFace(Vector3 target_point)
        {
            gameObject.transform.LookAt(target_point);
        }
    }
}
