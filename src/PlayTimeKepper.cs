/*
 * Runs the race timer: CountStart picks an offline or online elapsed-time source, and each frame,
 * while counting and in the InGame progression, the elapsed time is shown and checked. In the
 * "Game" scene it ends the race through the matching end service once the limit from the
 * limit-time controller is passed; in "Tug_of_War" it shows a 30-second countdown. Start must have
 * run before counting so the controller and progression service are set.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;
using UnityEngine.SceneManagement;

public class PlayTimeKepper : MonoBehaviourPunCallbacks {
    [SerializeField] private TextMeshProUGUI TimeText;
    [SerializeField] private AudioSource BGM_Audio;
    BaseGameEndDomainService raceGameEnd;
    BaseLimitTimeController limitTimeController;
    GameProgressionService gameProgression;
    private IPlayTime playTime;
    bool is_Count;

    /// <summary>
    /// Only valid after CountStart, the only place playTime is assigned.
    /// </summary>
    public float PlayTime { get { return playTime.Get_DeltaTime(); } }

    public void CountStart() {
        is_Count = true;

        switch (TitleUI.network) {
            case "Offline":
                playTime = new OfflinePlayTime(System.DateTime.Now);
                break;
            case "Online":
                // Each call writes a fresh start stamp to the room, restarting the shared online
                // clock.
                playTime = new OnlinePlaytime();
                break;
        }
    }

    public void CountStop() {
        is_Count = false;
    }

    private void Start() {
        switch (TitleUI.network) {
            case "Offline":
                limitTimeController = FindObjectOfType<LimitTimeController_Offline>();
                break;
            case "Online":
                limitTimeController = FindObjectOfType<LimitTimeController_Online>();
                break;
        }
        gameProgression = FindObjectOfType<GameProgressionService>();
    }
    private void Update() {
        UpdateTime();
    }

    private void UpdateTime() {
        if (!is_Count) return;
        if (gameProgression.This_Progression != ProgressionType.InGame) return;

        float delta_time = playTime.Get_DeltaTime();
        string this_scene_name = SceneManager.GetActiveScene().name;
        switch (this_scene_name) {
            case "Game":
                TimeText.text = delta_time.ToString("f2");

                // Passing the limit leaves the switch through the break, skipping the pitch check
                // below.
                if (limitTimeController.LimitTime.Is_LimitOver(delta_time)) {
                    switch (TitleUI.network) {
                        case "Offline":
                            raceGameEnd = FindObjectOfType<RaceGameEndService_Offline>();
                            break;
                        case "Online":
                            raceGameEnd = FindObjectOfType<RaceGameEndService_Online>();
                            break;
                    }
                    raceGameEnd.GameEnd();
                    break;
                }
                // Speeds up the music in the last 10 seconds, e.g. limit 180 and elapsed 171 leave
                // 9.
                if (limitTimeController.LimitTime.Value - delta_time < 10) {
                    BGM_Audio.pitch = 1.5f;
                }
                break;
            case "Tug_of_War":
                // This countdown is fixed at 30 seconds and does not read the limit controller.
                TimeText.text = (30 - delta_time).ToString("f2");
                Debug.Log(delta_time);
                if (30 - delta_time < 5) {
                    BGM_Audio.pitch = 1.5f;
                }
                break;
        }
    }
}
