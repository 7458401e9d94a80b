/*
 * Online heart-rate hook: every message the base class delivers triggers one throw by the local
 * player's character, through the same Run path that button presses use.
 */
using UnityEngine;
using UnityEngine.Networking;


namespace ThrowingBall
{
    public class Heartrate_ThrowAction : HeartrateActionBase
    {

        PlayerController this_Controller;
        protected override void Start()
        {
            base.Start();
            var internetObjectManager = FindObjectOfType<InternetObjectManager>();
            this_Controller = internetObjectManager.Get_Character(Photon.Pun.PhotonNetwork.LocalPlayer);
        }

        /// <summary>
        /// The character is fetched again on each message, because it may not exist yet when Start
        /// runs.
        /// </summary>
        protected override void OndatadRecived(string message)
        {
            var internetObjectManager = FindObjectOfType<InternetObjectManager>();
            this_Controller = internetObjectManager.Get_Character(Photon.Pun.PhotonNetwork.LocalPlayer);
            // キャラクターの生成前（試合前）に届いた心拍は使わない
            if (this_Controller == null)
            {
                return;
            }
            this_Controller.Run();
        }
    }

}
