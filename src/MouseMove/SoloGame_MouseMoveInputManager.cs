namespace MouseMove
{
    public class SoloGame_MouseMoveInputManager : BaseMouseMoveInputManager
    {
        private Character_Solo this_Character;

        private bool is_SystemON = false;

        /// <summary>
        /// Called at GameStart, after the player's character has been spawned.
        /// </summary>
        public void Setup()
        {
            this_Character = FindObjectOfType<Character_Solo>();

            is_SystemON = true;

            Reset_Distance();
        }
        protected override void MouseMoveAction()
        {
            // Movement is ignored until Setup runs.
            if (!is_SystemON) return;

            this_Character.ThrowingMethod();
        }
    }
}
