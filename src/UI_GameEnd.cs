/*
 * Renders the end-of-race displays: the per-lane rank numbers and the time list sent by the online
 * end service, and the offline countdown that loads the next stage after 20 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class UI_GameEnd : MonoBehaviourPunCallbacks
{
    [SerializeField] TextMeshProUGUI[] rankTexts;

    [SerializeField] TextMeshProUGUI goalTimeText;
    
    [SerializeField] GameObject NextStage_CountObject;
    
    [SerializeField] TextMeshProUGUI text_Countdown_Nextstage;
    
    [PunRPC]
    public void WriterRankInRane(int lane_number, int rank)
    {
        this.rankTexts[lane_number].text = rank.ToString();
    }

    [PunRPC]
    public void Reset_RankDisplay()
    {
        this.goalTimeText.text = "Time\n";
    }

    [PunRPC]
    public void WriteRankDisplay(string display_text, Player target_player)
    {
        this.goalTimeText.text += display_text;

        // Each client marks only its own line, so the same buffered text reads differently on each
        // screen.
        if (target_player == PhotonNetwork.LocalPlayer)
        {
            this.goalTimeText.text += "  *";
        }

        this.goalTimeText.text += "\n";
    }

    public void CountDownStart_NextStage()
    {
        // Matches the offline end service, which also hides the next button at Strength 4 and
        // above.
        if (CPUCon.Strength >= 4)
        {
            return;
        }

        this.NextStage_CountObject.SetActive(true);

        StartCoroutine(Countdown());
    }

    private IEnumerator Countdown()
    {
        float time = 20f;

        Deltatime deltatime = new Deltatime(DateTime.Now);

        while (true)
        {
            // For example, a Value of 7.6 leaves 12.4, shown as "12"; once the value passes 20,
            // the display holds at 0.
            float remaining_time = time - (float)deltatime.Value;       // 残り時間を計算する。

            float remaining_timeClamp = Mathf.Clamp(remaining_time, 0, time); // Mathf.Clampメソッドを使用して、00：00～20：00までの数値に変換

            text_Countdown_Nextstage.text = remaining_timeClamp.ToString("f0");

            yield return null;

            // Nextステージ表示し、20秒経つとシーンを読み込む
            if (remaining_time < 0f)
            {
                // This runs on the frame after a negative remaining time was computed, so the
                // clamped 0 is shown for one frame before NextStage.
                FindObjectOfType<SystemManager_GameScene>().NextStage();

                break;
            }
        }
    }
}
