/*
 * Logs heart-rate data to CSV during play, but only when a sensor port was found. Setup starts a
 * two-minute clock, creates a file named with a timestamp and the player's nickname, and writes
 * its header. It then subscribes to SerialHandler messages, and each message adds a row until the
 * clock runs out. The next scene load removes both subscriptions. Setup must run before any
 * message, because WriteHRVFile relies on deltaTime and outputFile.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.CompilerServices;

//書き込むcsvファイルの名前を作るアルゴリズム
public class HeartrateController_PlayScene : MonoBehaviour
{
    DeltaTime deltaTime;
    string outputFile;

    public void Setup()
    {
        //心拍数の計測モードじゃない
        if(!SerialHandler.Get_HeartrateMode)
            return;

        //計測時間　２：００
        deltaTime = new DeltaTime(DateTime.Now,new TimeSpan(0,2,0));

        CreateFile();
        AddEvent();

    }


    //あらかじめファイル作る
    void CreateFile()
    {
        //ファイルの作成
        outputFile = Application.dataPath + "/../YOUR_RECORD/BPM_FOLDER/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + NickName.Get_Value() + ".csv";
        // Creates the folder if it is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(outputFile));

        // ファイルを新規作成し、データを書き込む
        using (StreamWriter writer = new StreamWriter(outputFile, true))
            writer.WriteLine("Time,BPM,RRI");

    }

    void AddEvent()
    {
        //イベント
        FindObjectOfType<SerialHandler>().OnDataReceived += WriteHRVFile;

        //シーンが切り替わったら解除する
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
    }


    //ファイルに書き込む
    void WriteHRVFile(string message)
    {
        // After the limit, messages are ignored, but the handler stays subscribed until the next
        // scene load.
        if(deltaTime.IsTimeLimit())
            return;

        // Fields 1 and 2 are written as BPM and RRI; field 0 is not used. A message with fewer
        // than three fields throws here.
        string[] datas = message.Split(',');

        // ファイルを新規作成し、データを書き込む
        using (StreamWriter writer = new StreamWriter(outputFile, true))
        {
            writer.WriteLine(string.Format("{0},{1},{2}",deltaTime.Get_ElapsedTime(), datas[1], datas[2]));
        }
    }


    //イベント解除
    void SceneLoaded(UnityEngine.SceneManagement.Scene nextScene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        FindObjectOfType<SerialHandler>().OnDataReceived -= WriteHRVFile;
        // The method removes itself from sceneLoaded, so it runs only once per Setup.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;

    }
}
