/*
 * Forwards the limit Up and Down buttons to the controller for the current network mode, found
 * once in Start; with any other mode value the controller stays null.
 */
using UnityEngine;

public class UI_LimitTime : MonoBehaviour {
    BaseLimitTimeController limitTimeController;
    private void Start() {
        switch (TitleUI.network) {
            case "Offline":
                limitTimeController = FindObjectOfType<LimitTimeController_Offline>();
                break;
            case "Online":
                limitTimeController = FindObjectOfType<LimitTimeController_Online>();
                break;
        }
    }

    public void Add_Button() {
        limitTimeController.Up();
    }

    public void Down_Button() {
        limitTimeController.Down();
    }
}
