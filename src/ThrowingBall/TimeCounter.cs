using UnityEngine;

namespace ThrowingBall
{
    /// <summary>
    /// 試合時間の計測
    /// Setupから部屋の制限時間を数え、0になったらGameFinishを呼ぶ
    /// </summary>
    public class TimeCounter : MonoBehaviour
    {
        /// <summary>
        /// True once the limit has passed; Scorer counts no points after that.
        /// </summary>
        public bool IsLimitOver { get; private set; }

        private float limitTime;
        private float startTime;
        private bool is_Count;

        private UIController uiController;

        private void Start()
        {
            uiController = FindObjectOfType<UIController>();
        }

        public void Setup()
        {
            limitTime = TimeLimitExtensions.Get_TimeLimit();
            startTime = Time.time;
            is_Count = true;
        }

        private void Update()
        {
            if (!is_Count) return;

            // Whole seconds left, rounded up: 59.2 s shows "60".
            float remaining = limitTime - (Time.time - startTime);
            uiController.Set_TimeText(Mathf.CeilToInt(remaining).ToString());
            if (remaining > 0) return;

            // Runs once: the count stops here.
            is_Count = false;
            IsLimitOver = true;
            FindObjectOfType<ThrowingBallGameAplicationService>().GameFinish();
        }
    }
}
