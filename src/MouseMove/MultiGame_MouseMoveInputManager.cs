using Photon.Pun;
using ThrowingBall;

namespace MouseMove
{
    public class MultiGame_MouseMoveInputManager : BaseMouseMoveInputManager
    {
        private PlayerController this_PlayerController;

        private bool is_SystemON = false;

        /// <summary>
        /// Called at GameStart, after the local character has been spawned.
        /// </summary>
        public void Setup()
        {
            this_PlayerController = FindObjectOfType<InternetObjectManager>().Get_Character(PhotonNetwork.LocalPlayer);

            is_SystemON = true;

            Reset_Distance();
        }
        protected override void MouseMoveAction()
        {
            // Movement is ignored until Setup runs.
            if (!is_SystemON) return;

            this_PlayerController.Run();
        }
    }
}
