/*
 * Makes each heart-rate reading move the runner just as one button press does, through
 * RunApplicationService.ButtonAction.
 */
using UnityEngine;

public class HeartrateRunnerController : MonoBehaviour, IHeartrateCharacterController
{
    private RunApplicationService runService;

    private void Start()
    {
        this.runService = GetComponent<RunApplicationService>();
    }

    public void HeartrateAction()
    {
        this.runService.ButtonAction();
    }
}
