using UnityEngine;

/// <summary>
/// ソロゲームの試合時間の計測
/// Setupから制限時間を数え、0になったらGameFinishを呼ぶ
/// </summary>
public class TimeCounter_Solo : MonoBehaviour
{
    // There is no room offline, so the limit is set here; 60 s, as the online default.
    [SerializeField]
    private float limitSeconds = 60f;

    private float startTime;
    private bool is_Count;

    private UIController uiController;

    private void Start()
    {
        uiController = FindObjectOfType<UIController>();
    }

    public void Setup()
    {
        startTime = Time.time;
        is_Count = true;
    }

    private void Update()
    {
        if (!is_Count) return;

        float remaining = limitSeconds - (Time.time - startTime);
        uiController.Set_TimeText(Mathf.CeilToInt(remaining).ToString());
        if (remaining > 0) return;

        // Runs once: the count stops here.
        is_Count = false;
        FindObjectOfType<SoloGameApplicationService>().GameFinish();
    }
}
