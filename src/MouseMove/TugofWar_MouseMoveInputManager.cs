/*
 * Forwards mouse movement reported by the base manager to the scene's PushButtonCon as a push
 * click, after SystemStart finds it and enables forwarding.
 */
using UnityEngine;

namespace MouseMove
{
    public class TugofWar_MouseMoveInputManager : BaseMouseMoveInputManager
    {
        private PushButtonCon pushButton;

        private bool is_SystemON = false;

        public void SystemStart()
        {
            pushButton = FindObjectOfType<PushButtonCon>();

            is_SystemON = true;

            Reset_Distance();
        }
        protected override void MouseMoveAction()
        {
            if (!is_SystemON) return;

            pushButton.PushClick();
        }
    }
}
