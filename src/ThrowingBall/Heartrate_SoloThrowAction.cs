/*
 * Solo heart-rate hook: every message the base class delivers makes the scene's Character_Solo
 * throw once.
 */
using UnityEngine;
using UnityEngine.Networking;


namespace ThrowingBall
{
    public class Heartrate_SoloThrowAction : HeartrateActionBase
    {
        Character_Solo this_Controller;
        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Searches the scene on every message instead of caching the character.
        /// </summary>
        protected override void OndatadRecived(string message)
        {
            FindObjectOfType<Character_Solo>().ThrowingMethod();
        }



    }
}
