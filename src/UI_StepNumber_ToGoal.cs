/*
 * Forwards the step-up and step-down buttons to the BaseStepNumber_ToGoal found in Start for the
 * current network mode; with any other mode value it stays null.
 */
using UnityEngine;

public class UI_StepNumber_ToGoal : MonoBehaviour {
    private BaseStepNumber_ToGoal baseStepNumber;

    private void Start() {
        switch (TitleUI.network) {
            case "Offline":
                baseStepNumber = FindObjectOfType<StepNumber_ToGoal_Offline>();
                break;
            case "Online":
                baseStepNumber = FindObjectOfType<StepNumber_ToGoal_Online>();
                break;
        }

    }

    public void StepupButton() {
        baseStepNumber.Up();
    }

    public void StepdownButton() {
        baseStepNumber.Down();
    }

}
