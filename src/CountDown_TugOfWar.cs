/*
 * Runs a 3, 2, 1, Start countdown on its canvas and then starts play. It hides the canvas, enables
 * the push button and its input manager, and records the start time for the online or offline mode
 * held in TitleUI.network. It then tells GameUI to start. In the Tug_of_War scene it also puts the
 * TugOfWarManager into play, through an RPC from the master client when online, and changes the
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CountDown_TugOfWar : MonoBehaviour
{
    /// <summary>
    /// Starts below zero, so "3" stays up about 1.5 seconds before the first step; each later step
    /// waits just over 1 second.
    /// </summary>
    private float time = -0.5f;

    [SerializeField] private Button pushButton; // 連打するボタンを持ってくる
    [SerializeField] private AudioClip SE_Count_Light; // 発光音
    [SerializeField] private AudioSource SE_Audiosouce; // 再生先
    [SerializeField] private TextMeshProUGUI time_Text; // テキストの取得
    private Canvas canvas;

    private bool in_Croutin;

    // Start is called before the first frame update
    void Start()
    {
        canvas = GetComponent<Canvas>();
    }

    /// <summary>
    /// 3,2,1,Start!
    /// </summary>
    public void CountStart()
    {
        StartCoroutine(Count()); // count開始
    }

    private IEnumerator Count()
    {
        string[] str_number = new string[] { "3", "2", "1", "Start" }; // 3,2,1,start変数
        int num = 0;
        time_Text.text = str_number[num]; // countのテキストを数字に変更
        SE_Audiosouce.PlayOneShot(SE_Count_Light);
        while (true)
        {
            time += Time.deltaTime;
            if (time > 1) // timeが1より多かったら
            {
                num++;
                if (num < str_number.Length - 1) // numがstr_numberの長さを超えていないか
                {
                    time_Text.text = str_number[num];
                    time = 0;
                }
                else if (num == str_number.Length - 1)
                {
                    time_Text.text = str_number[num];
                    break;
                }
            }

            yield return null;
        }

        while (SE_Audiosouce.isPlaying)
        {
            yield return null;
        }

        canvas.enabled = false;
        pushButton.interactable = true;
        pushButton.GetComponent<MouseMove.TugofWar_MouseMoveInputManager>().SystemStart();

        if (TitleUI.network == "Online")
        {
            StartTime_Online.SetStartTimeStamp();
        }
        else if (TitleUI.network == "Offline")
        {
            Starttime_Offline.SetStartTimeStamp();
        }

        FindObjectOfType<GameUI>().CountStart();

        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            var tugOfWarManager = FindObjectOfType<TugOfWarManager>();
            if (TitleUI.network == "Online")
            {
                // Only the master client sends SetInGame; buffering it via the server also
                // delivers it to clients that join later.
                if (PhotonNetwork.IsMasterClient == true)
                {
                    tugOfWarManager.photonView.RPC("SetInGame", RpcTarget.AllBufferedViaServer);
                }
            }
            else if (TitleUI.network == "Offline")
            {
                tugOfWarManager.SetInGame();
            }

            tugOfWarManager.MusicChange();
        }
    }
}
