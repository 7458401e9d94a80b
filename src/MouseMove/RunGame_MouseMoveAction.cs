/*
 * Turns mouse movement reported by the base manager into ButtonAction calls on a
 * RunApplicationService. Setup must supply the service, and no action fires until SystemStart
 * switches the system on.
 */
namespace MouseMove
{
    public class RunGame_MouseMoveAction : BaseMouseMoveInputManager
    {
        private RunApplicationService runApplication;

        private bool is_SystemON = false;

        public void Setup(RunApplicationService runApplicationService)
        {
            runApplication = runApplicationService;
        }
        public void SystemStart()
        {
            is_SystemON = true;

            Reset_Distance();
        }
        protected override void MouseMoveAction()
        {
            if (!is_SystemON) return;

            runApplication.ButtonAction();
        }
    }
}
