/*
 * A live heart-rate viewer fed by SerialHandler messages. After StartHeartrateViewer, each message
 * is parsed into BPM and RRI, added to the chart and text, and makes the heart icon pulse. In
 * normal mode Update clears the chart every three minutes. In test mode a two-minute clock drives
 * a progress slider and each sample is appended to a new CSV. The first message after that window
 * ends test mode and returns to the three-minute cycle. delta_Time is the one clock shared by both
 * modes and is replaced at each mode change.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using System.IO;
using Photon.Pun;

//３分に１回全消しするやつ
public class HeartrateViewer : MonoBehaviour
{


    Chart_BPM_Transition bpm_Transition;
    SerialHandler serialHandler;
    HeartrateViewerUI viewerUI;

    bool is_HeartrateViewerMode;
    bool is_TestMode;

    string writePath;


    DeltaTime delta_Time;



    private void Start()
    {
        // SerialHandler survives scene loads, so this subscription is removed in OnDestroy, when
        // this viewer goes.
        serialHandler = FindObjectOfType<SerialHandler>();
        bpm_Transition = FindObjectOfType<Chart_BPM_Transition>();
        viewerUI = FindObjectOfType<HeartrateViewerUI>();
        serialHandler.OnDataReceived += OndataRecived;


    }

    private void OnDestroy()
    {
        serialHandler.OnDataReceived -= OndataRecived;
    }


    private void Update()
    {
        // This also keeps delta_Time from being used before StartHeartrateViewer creates it.
        if(!is_HeartrateViewerMode)
            return;

        //試験モード
        if(is_TestMode)
        {
         // In test mode only the slider updates; the three-minute chart reset is skipped.
         viewerUI.Display_TestTime(delta_Time.Get_Rate());
         return;
        }

        //3分ごとにグラフをリセット
        if (delta_Time.IsTimeLimit())
        {
            FindObjectOfType<Chart_BPM_Transition>().ResetChart();
            // A new three-minute clock starts from now, so resets happen every three minutes after
            // each reset.
            delta_Time = new DeltaTime(DateTime.Now,new TimeSpan(0,3,0));
        }


    }


    //受信したデータの抜き取り
    void OndataRecived(string message)
    {
        if(!is_HeartrateViewerMode)
            return;

        string[] dates = message.Split(',');

        //心拍数
        float bpm = float.Parse(dates[1]);
        // RRI arrives in milliseconds and is shown in seconds. For example, "x,72,833" gives bpm
        // 72 and rri 0.833. float.Parse follows the current culture's number format.
        float rri = float.Parse(dates[2]) / 1000f;
        float time = delta_Time.Get_ElapsedTime();

        //心拍数の加算
        bpm_Transition.AddChartIndex(new BPMData(bpm,time));


        //UIに反映
        viewerUI.Set_BPMText(bpm.ToString());
        viewerUI.Set_RRIText(rri.ToString());
        viewerUI.StartCoroutine(viewerUI.HeartMoveAsync());

        //試験モード＝＞記録する
        if(is_TestMode)
        {
            // The test end is detected only when a message arrives. That message is still charted
            // but not written to the file.
            if(delta_Time.IsTimeLimit())
            {
                End_TestMode();
                return;
            }

            WriteCSVFile(new string[] { time.ToString(), bpm.ToString(),rri.ToString()});
        }
    }



    //スタート処理とか
    public void StartHeartrateViewer()
    {
        is_HeartrateViewerMode = true;
        delta_Time = new DeltaTime(DateTime.Now,new TimeSpan(0,3,0));

    }

    //停止処理とか
    public void StopHeartrateViewer()
    {
        is_HeartrateViewerMode = false;
    }

    //ファイルに書き込む
    void WriteCSVFile(string[] dates)
    {
        // Only reached in test mode, after Start_TestMode has set writePath.
        if(writePath == string.Empty)
            return;

        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(writePath));

        // ファイルを新規作成し、データを書き込む
        using (StreamWriter writer = new StreamWriter(writePath, true))
        {
            writer.WriteLine(dates[0] + "," + dates[1] + "," + dates[2]);
        }
    }



    //テスト開始
    public void Start_TestMode()
    {
        is_TestMode = true;

        //ファイルの作成
        this.writePath = Application.dataPath + "/../YOUR_RECORD/BPM_FOLDER/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + NickName.Get_Value() + ".csv";
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(writePath));

        // ファイルを新規作成し、データを書き込む
        using (StreamWriter writer = new StreamWriter(writePath, true))
        {
            writer.WriteLine("Time,BPM,RRI");
        }

        // The test window is two minutes, and the chart is cleared so it shows only test data.
        delta_Time = new DeltaTime(DateTime.Now,new TimeSpan(0,2,0));
        bpm_Transition.ResetChart();
        viewerUI.SetInteractable_TestModeButton(true);
        viewerUI.SetActive_InTestMode(true);
    }


    //テスト終了
    public void End_TestMode()
    {
        // The guard makes repeated calls, or calls outside test mode, do nothing.
        if(!is_TestMode)
            return;

        is_TestMode = false;
        viewerUI.SetActive_InTestMode(false);
        viewerUI.StartCoroutine(viewerUI.DisplayText_FinishTest());
        FindObjectOfType<Chart_BPM_Transition>().ResetChart();
        // Returns to the normal three-minute reset cycle starting now.
        delta_Time = new DeltaTime(DateTime.Now,new TimeSpan(0,3,0));
    }
}
