/*
 * Offline CPU character. Start finds ScoreManager_Solo, takes the parent of Scorer_Solo as the
 * look target, sets up BallThrow with the team from ThisCharacterPropaty and labels itself "CPU".
 * Each frame it turns the label toward the camera and its body toward the target. After each span
 * it throws an offline ball with a random force from 175 to 225 and records one push for its
 * member and team in ScoreManager_Solo.
 */
using System.Collections;
using UnityEngine;
using ThrowingBall;
using TMPro;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall{
public class NPCController_Solo : MonoBehaviour
{
        /// <summary>
        /// 自身のキャラクター表示名
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI text_PlayerName;

        private GameObject LookTarget;

        private BallThrow ballThrow;

        private ThisCharacterPropaty this_CharacterPropaty;

        private ScoreManager_Solo scoreManager;

        private float delta;

        private float Span;

        /// <summary>
        /// 生成する間隔の最小値
        /// </summary>
        private const float minSpan = 3;

        /// <summary>
        /// 生成する間隔の最大値
        /// </summary>
        private const float maxSpan = 5;

        /// <summary>
        /// 生成する大きさの最大値
        /// </summary>
        private const float MaxForce = 225;

        /// <summary>
        /// 生成する大きさの最小値
        /// </summary>
        private const float MinForce = 175;

        public bool IsThrowing { private get; set; } = true;

        private void Start()
        {
            scoreManager = FindObjectOfType<ScoreManager_Solo>();
            LookTarget = FindObjectOfType<Scorer_Solo>().transform.parent.gameObject;
            // This is the int overload with an exclusive maximum, so it always returns 1 and the
            // first throw comes after 1 second.
            Span = Random.Range(1, 2);
            ballThrow = GetComponent<BallThrow>();
            this_CharacterPropaty = GetComponent<ThisCharacterPropaty>();
            // ThisCharacterPropaty must already hold the team when Start runs.
            ballThrow.SetUp(this_CharacterPropaty.This_Team);

            //キャラクター名の変更は手作業
            text_PlayerName.text = "CPU";
            text_PlayerName.transform.localScale = new Vector3(-1, 1, 1);
            text_PlayerName.transform.LookAt(Camera.main.transform);
        }

        private void Update()
        {
            text_PlayerName.transform.LookAt(Camera.main.transform);
            transform.LookAt(LookTarget.transform);
            ThrowMethod();
        }

        private void ThrowMethod()
        {
            if (IsThrowing == false) return;
            delta += Time.deltaTime;
            // For example, with a span of 4.2, the throw fires on the first frame delta reaches
            // 4.2, then delta resets to 0.
            if (delta >= Span)
            {
                ballThrow.Throw_Offline(Random.Range(MinForce, MaxForce),
                    this_CharacterPropaty.This_Team, this_CharacterPropaty.MemberID);
                scoreManager.AddPushCount(1,this_CharacterPropaty.MemberID,this_CharacterPropaty.This_Team);
                Debug.Log($"{this_CharacterPropaty.MemberID}, {this_CharacterPropaty.This_Team}");
                delta = 0;
                // Later spans use the float overload, a random value from 3 to 5 seconds.
                Span = UnityEngine.Random.Range(minSpan, maxSpan);
            }
        }
}
}
