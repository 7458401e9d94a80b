/*
 * Gaze or pointer button for online play: when the pointer enters it, the local player's character
 * throws through PlayerController.Run. Setup must have run first to find that character; GameStart
 * calls it only for clients that joined as players.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Photon.Pun;

namespace ThrowingBall
{
    public class EyeTrackingButton : MonoBehaviour, IPointerEnterHandler
    {
        
        [SerializeField]
        private ParticleSystem ButtonEffect;

        private PlayerController this_PlayerController;

        /// <summary>
        /// Looks up the character owned by the local Photon player. Calling this before that
        /// character exists leaves the reference empty.
        /// </summary>
        public void Setup()
        {
            var internetObjectManager = FindObjectOfType<InternetObjectManager>();
            this_PlayerController = internetObjectManager.Get_Character(PhotonNetwork.LocalPlayer);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            PlayEffect();

            this_PlayerController.Run();
        }



        public void PlayEffect()
        {
        }
    }
}
