/*
 * Gaze or pointer button for solo play. When the pointer enters, it plays its particle effect and
 * makes the single Character_Solo in the scene throw; Setup must be called first to find that
 * character.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ThrowingBall
{
    public class EyeTrackingButton_Solo : MonoBehaviour,IPointerEnterHandler
    {
        [SerializeField]
        private ParticleSystem effect_Prefab;

        private Character_Solo this_Character;

        public void Setup()
        {
            this_Character =FindObjectOfType<Character_Solo>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            PlayEffect();

           this_Character.ThrowingMethod();
        }


        public void PlayEffect()
        {
            effect_Prefab.Play();
        }
    }
}
