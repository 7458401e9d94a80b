/*
 * Keeps the offline time limit locally, starting from defalt_value (180 unless set), and redraws
 * the display after each Up or Down; when the active scene switches to "Game" it hands the current
 * value to a LimitTimeController_Offline found at that moment.
 */
using UnityEngine.SceneManagement;

public class LimitTimeController_Offline : BaseLimitTimeController {
    float defalt_value = 180f;
    public float Defalt_Value { set { defalt_value = value; } }

    protected override void Setup() {
        if (TitleUI.network != "Offline") {
            return;
        }
        limitTime = new LimitTime(defalt_value);
        limittimeDisplay.DisplayUpdate(limitTime.Value.ToString("f0"));
        SceneManager.activeSceneChanged += ActiveSceneChanged;
    }

    public override void Up() {
        limitTime = limitTime.TryValueUp();
        limittimeDisplay.DisplayUpdate(limitTime.Value.ToString("f0"));
    }

    public override void Down() {
        limitTime = limitTime.TyrValueDown();
        limittimeDisplay.DisplayUpdate(limitTime.Value.ToString("f0"));
    }

    private void ActiveSceneChanged(Scene this_scene, Scene next_scene) {
        if (next_scene.name == "Game") {
            FindObjectOfType<LimitTimeController_Offline>().Defalt_Value = limitTime.Value;
        }
        // Unsubscribes after the first scene change whatever its name, so the handler runs at most
        // once per Setup.
        SceneManager.activeSceneChanged -= ActiveSceneChanged;
    }
}
