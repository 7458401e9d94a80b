/*
 * Title-screen decoration. The character throws a red ball offline at a fixed force of 225 once on
 * Start and then every random 1 to 3 seconds, and jumps with an upward force of 500 on each throw.
 * Is_CountMax advances the timer and reports when the current span has run out.
 */
using UnityEngine;
using ThrowingBall;

namespace ThrowingBall
{
    public class TitleNPCController : MonoBehaviour
    {
        [SerializeField]
        private GameObject ball_Prefab;

        private BallThrow ballThrow;
        private Rigidbody this_Rigidbody;
        private float min_Span = 1;
        private float max_Span = 3;

        private float delta;
        private float this_Span;
        private const float Jump_Force = 500f;
        
        private void Start()
        {
            ballThrow = GetComponent<BallThrow>();
            this_Rigidbody = GetComponent<Rigidbody>();
            ballThrow.SetUp(TeamType.Red);

            // Throws at once so the title screen is not empty while the first span runs.
            Action();

            // The fields are floats, so this picks any value from 1 to 3 seconds.
            this_Span = Random.Range(min_Span, max_Span);
        }

        private void Update()
        {
            if (Is_CountMax())
            {
                Action();
            }
        }

        private bool Is_CountMax()
        {
            delta += Time.deltaTime;
            // For example, with a span of 2.4, this returns false until delta reaches 2.4, then
            // resets delta, draws a new span and returns true.
            if (delta < this_Span)
            {
                return false;
            }
            else
            {
                delta = 0;
                this_Span = Random.Range(min_Span, max_Span);
                return true;
            }
        }

        private void Action()
        {
            const float maximumForce = 225;
            // Always team Red with member id 0.
            ballThrow.Throw_Offline(maximumForce, TeamType.Red, 0);
            this_Rigidbody.AddForce(Vector3.up * Jump_Force);
        }
    }
}
