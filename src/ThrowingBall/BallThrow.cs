/*
 * Spawns and launches the thrown ball for one character. A SetUp RPC picks the red or white ball
 * prefab from the character's team, and it must run before any throw, because both throw methods
 * instantiate the chosen prefab. Throw is the networked path: it runs on every client, so each
 * client makes its own local copy of the ball, tagged with the owning player, team and member id.
 * Throw_Offline does the same without a player. Team is a small holder for one TeamType value.
 */
using UnityEngine;
using Photon.Pun;

namespace ThrowingBall
{
    public class BallThrow : MonoBehaviourPunCallbacks
    {

        [SerializeField]
        private GameObject RedBall;
        [SerializeField]
        private GameObject WhiteBall;

        [SerializeField]
        private bool is_BigTrail = true;

        private ThisCharacterPropaty characterPropaty;

        private GameObject this_Ball;
        private string str_BallPrefabName;

        Team this_Team;

        /// <summary>
        /// RPC that chooses the ball prefab from the team. Any team other than Red or White leaves
        /// the prefab unset, so a later throw has nothing to instantiate.
        /// </summary>
        [PunRPC]
        public void SetUp(TeamType team)
        {
            this_Team = new Team(team);
            if (this_Team.This_Team == TeamType.Red)
            {
                this_Ball = RedBall;
            }else if(this_Team.This_Team == TeamType.White)
            {
                this_Ball = WhiteBall;
            }

        }


        /// <summary>
        /// Runs on every client for each throw, so each client builds its own ball 1.5 units above
        /// the thrower. The ball records the controller of this view so that only that player's
        /// client scores it.
        /// </summary>
        [PunRPC]
        public void Throw(float force,TeamType team,int teammember_id)
        {
            var ball = Instantiate(this_Ball, transform.position + new Vector3(0.0f, 1.5f, 0.0f), Quaternion.identity);
            var shot = ball.GetComponent<Shot>();

            // Horizontal force follows the facing direction, and the upward part is always 500.
            // For example, facing (0,0,1) with force 300 gives (0,500,300), which is passed to
            // Shot.Handler.
            var first_power = new Vector3(transform.forward.x * force, 500.0f, transform.forward.z * force);
            shot.Handler(first_power);

            var ball_class = ball.GetComponent<Ball>();
            ball_class.Setup(photonView.Controller,team,teammember_id);
            ball_class.Play_ThrowSE();

            // The wider trail is applied only on the owning client, so players see their own balls
            // thicker than everyone else's.
            if (!is_BigTrail) return;
            if (!photonView.IsMine) return;
            var TrailRenderer = ball.GetComponent<TrailRenderer>();
            TrailRenderer.startWidth = 0.3f;
        }


        public void Throw_Offline(float force, TeamType team, int teammember_id )
        {
            var ball = Instantiate(this_Ball, transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity);
            var shot = ball.GetComponent<Shot>();

            var first_power = new Vector3(transform.forward.x * force, 500.0f, transform.forward.z * force);
            shot.Handler(first_power);

            var ball_class = ball.GetComponent<Ball>();
            ball_class.Setup_Offline(team,teammember_id);
            ball_class.Play_ThrowSE();

            // Offline there is no ownership, so the wider trail applies whenever is_BigTrail is
            // set.
            if (!is_BigTrail) return;
            var TrailRenderer = ball.GetComponent<TrailRenderer>();
            TrailRenderer.startWidth = 0.3f;
        }
    }

    public class Team
    {
        TeamType this_Team;
        public Team(TeamType this_team )
        {
            this_Team = this_team;
        }
        public TeamType This_Team => this_Team;
    }
}
