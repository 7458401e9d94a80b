/*
 * Sets up the offline race start screen, and only when TitleUI.network is "Offline". It shows the
 * two-lane course, hides the online player list and count, and shows the stage as CPUCon.Strength
 * + 1 out of 5. OKButtonEvent hides the start canvas, starts the countdown, spawns two-lane
 * runners and sets up the heart-rate service. From stage 2 on this happens at once without waiting
 * for OK.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Countdown;

public class OfflineRaceGameApplicationService : MonoBehaviour
{
    [SerializeField]
    GameObject List_JoinPlayer = default;
    [SerializeField]
    GameObject Display_PlayerCount = default;
    [SerializeField]
    GameObject Course_2P = default;
    [SerializeField]
    GameObject Course_6P = default;

    [SerializeField]
    Canvas StartCanvas = default;
    [SerializeField]
    Button OK_Button = default;
    [SerializeField]
    TextMeshProUGUI Text_StageNumber = default;

    CountDown countdown;

    void Start()
    {
        if(TitleUI.network != "Offline")
        {
            return;
        }
        SetupUI();

        OK_Button.onClick.AddListener(() => {
            OKButtonEvent();
        });

    }
    void SetupUI()
    {
        Course_2P.SetActive(true);
        Course_6P.SetActive(false);

        List_JoinPlayer.SetActive(false);
        Display_PlayerCount.SetActive(false);

        // Example: Strength 0 shows "Stage: 1/5" and waits for the OK button. Strength 2 shows
        // "Stage: 3/5" and starts immediately.
        int stage = CPUCon.Strength + 1;
        Text_StageNumber.text = "Stage: " + stage.ToString() + "/5";

        if (stage >= 2)
        {
            OKButtonEvent();
        }
    }

    public void CountdownStart()
    {
        countdown = FindObjectOfType<CountDown>();
        countdown.CountStart();
    }
    void OKButtonEvent()
    {
        StartCanvas.enabled = false;
        CountdownStart();
        FindObjectOfType<RunnerFactry_Offline>().GenerationCharacter(RaceType.Lane_2P);
        FindObjectOfType<HeartrateApplicationService>().Setup();
    }

}
