/*
 * Shows a 3-2-1 countdown on a canvas, playing a sound each second. It then shows "スタート!" with a
 * buzzer, and one second later calls GameStart on ThrowingBallGameAplicationService. Run enables
 * the canvas and starts the coroutine. Start caches the AudioSource that the sound helpers use, so
 * Run must not be called before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ThrowingBall;
using TMPro;

namespace ThrowingBall
{
    public class Countdown : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text_Count;

        private AudioSource this_AudioSouce;

        private const int MaxCount = 3;

        private void Start()
        {
            this_AudioSouce = GetComponent<AudioSource>();
        }
        
        public void Run()
        {
            SetActiveCanvas(true);
            StartCoroutine(Acync_Count());
        }

        [SerializeField]
        private AudioClip se_CountSound;

        /// <summary>
        /// カウントダウンのコルーチンメソッド
        /// </summary>
        private IEnumerator Acync_Count()
        {
            // Shows 3, 2 and 1, one second each, so the start text appears after about three
            // seconds.
            for (int this_count =  MaxCount; this_count > 0;  this_count--)
            {
                text_Count.text = this_count.ToString();
                Play_CountSound();
                yield return new WaitForSeconds(1);
            }
            text_Count.text = "スタート!";
            Play_Buzzer();
            yield return new WaitForSeconds(1);

            //オフライン用の処理
            var game_service = FindObjectOfType<ThrowingBallGameAplicationService>();
            // Throws a NullReferenceException if no ThrowingBallGameAplicationService is in the
            // scene.
            game_service.GameStart();
        }

        public void SetActiveCanvas(bool is_active)
        {
            // Only the Canvas component is toggled, so the object and its coroutine keep running
            // while hidden.
            GetComponent<Canvas>().enabled = is_active;
        }

        private void Play_CountSound()
        {
            this_AudioSouce.PlayOneShot(se_CountSound);
        }

        [SerializeField]
        private AudioClip se_Buzzer;

        private void Play_Buzzer()
        {
            this_AudioSouce.PlayOneShot(se_Buzzer);
        }
    }
}
