/*
 * Shows a 3-2-1 countdown and then starts play for the active scene. CountStart launches the
 * coroutine, which stops the BGM, plays the start sound once, shows each number for one second,
 * then shows Start and waits for that sound to end. It then sets the progression to InGame. In
 * Tug_of_War it hands off to TugOfWarManager; in Game it sets up the race UI, starts the play
 * timer and restarts the BGM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

namespace Countdown {
    public class CountDown : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// カウントの表示テキスト
        /// </summary>
        [SerializeField] TMPro.TextMeshProUGUI Text_Count;
        /// <summary>
        /// BGM
        /// </summary>
        [SerializeField] AudioSource BGM_Audio;
        /// <summary>
        /// SE
        /// </summary>
        [SerializeField] AudioSource Se_Audio;
        [SerializeField] AudioClip Se_Clip;

        [SerializeField] UnityEngine.UI.Button Push_Button;

        GameUISetUp GameUISetup;

        public void CountStart()
        {
            StartCoroutine(Count_Enumerater());
        }

        IEnumerator Count_Enumerater()
        {
            // With three numbers at one second each, Start appears three seconds after CountStart.
            var waite_time = 1.0f;
            var str_number = new string[] { "3", "2", "1" };
            BGM_Audio.Stop();
            Se_Audio.PlayOneShot(Se_Clip);
            for(int i = 0; i < str_number.Length; i++)
            {
                Set_Text(str_number[i]);
                yield return new WaitForSeconds(waite_time);
            }
            Set_Text("Start");
            // Polling each frame means the game begins only when the start sound ends, even if the
            // sound outlasts the numbers.
            while (Se_Audio.isPlaying)
            {
                yield return null;
            }

            //開始のメソッド呼出
            FindObjectOfType<GameProgressionService>().Set_Progression(ProgressionType.InGame);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tug_of_War")
            {
                FindObjectOfType<GameUI>().CountStart();
                GetComponent<Canvas>().enabled = false;
                Push_Button.interactable = true;
                var managaer = FindObjectOfType<TugOfWarManager>();
                if(TitleUI.network == "Online")
                {
                    // Only the master client sends the RPC, buffered via the server, so SetInGame
                    // runs once on every client instead of once per sender.
                    if (PhotonNetwork.IsMasterClient)
                    {
                        managaer.photonView.RPC("SetInGame", RpcTarget.AllBufferedViaServer);
                    }
                }else if(TitleUI.network == "Offline")
                {
                    managaer.SetInGame();
                }

                managaer.MusicChange();
                // Ends the coroutine here so the race UI setup, play timer and BGM below do not
                // run in this scene.
                yield break;
            }
            
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
            {
                GameUISetup = FindObjectOfType<RaceGameUISetup>();
            }

            GameUISetup.SetUp();
            
            FindObjectOfType<PlayTimeKepper>().CountStart();
            BGM_Audio.Play();
        }


        void Set_Text(string set_str)
        {
            Text_Count.text = set_str;
        }

    }

}
