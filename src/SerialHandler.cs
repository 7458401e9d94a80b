/*
 * Finds the heart-rate sensor on a serial port and passes its lines to listeners. The first
 * instance to start probes every listed COM port on a worker task by sending a query and checking
 * the reply. It keeps the matching port name in a static, opens that port and starts a thread that
 * reads lines into a shared field and sets a flag. Update, on the main thread, raises
 * OnDataReceived with that line and clears the flag, so listeners run on Unity's thread and get at
 * most one line per frame. The object persists across scenes, and later copies destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;


//　心拍センサーと接続する用
public class SerialHandler : MonoBehaviour
{
    SerialPort serialPort;
    Thread thread_;
    bool isRunning_;

    public int baudRate = 115200;

    /// <summary>
    /// Written by the reader thread and consumed in Update. A line that arrives before Update runs
    /// replaces the previous one.
    /// </summary>
    string message_;
    bool isNewMessageReceived_;

    CancellationTokenSource tokenSource;

    public delegate void SerialDataReceivedEventHandler(string message);
    public event SerialDataReceivedEventHandler OnDataReceived;



    //COMポートを認識できなかった時
    static string portName = "NotFound_HeartRate";
    static bool is_First = true;

    //使うか否か
    public static bool Get_HeartrateMode => portName != "NotFound_HeartRate";


    private void Start()
    {
        //dontdeastloadOnするポートが複数個存在した場合、削除
        if(!is_First)
        {
            Destroy(this.gameObject);
            Destroy(this);
            return;
        }

        Serch();

        DontDestroyOnLoad(this.gameObject);
        is_First = false;

        // Each scene load refreshes the COM port label in the new scene.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoad;
    }


    private void Update()
    {
        if (isNewMessageReceived_)
        {
            OnDataReceived?.Invoke(message_);
            // The flag is cleared only after listeners run.
            isNewMessageReceived_ = false;
            Debug.Log("Beat");
        }
    }

    private void OnDestroy()
    {
        Close();
    }


    void Open()
    {
        try
        {
            serialPort = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);

            serialPort.Open();

            isRunning_ = true;

            thread_ = new Thread(Read);
            thread_.Start();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }



    //シリアルとの通信が切れたとき
    void Close()
    {
        isRunning_ = false;

        // Waits for the reader loop to end before closing the port it reads from.
        if (thread_ != null && thread_.IsAlive)
        {
            thread_.Join();
        }

        if (serialPort != null && serialPort.IsOpen)
        {
            serialPort.Close();
            serialPort.Dispose();
        }
    }

    //受信
    void Read()
    {
        // The loop exits once isRunning_ is cleared or the port closes. Read errors are logged,
        // and reading continues.
        while (isRunning_ && serialPort != null && serialPort.IsOpen)
        {
            try
            {
                message_ = serialPort.ReadLine();
                isNewMessageReceived_ = true;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }


    //データを送信
    public void Write(string message)
    {
        try
        {
            serialPort.Write(message);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }


    //心拍センサーのポートを探す
    public void Serch()
    {
        //Serch中じゃないかつ、ポートが見つからなかったら
        if(portName != "NotFound_HeartRate") return;

        //今実行中の文は即死
        if(tokenSource != null)
        {
            tokenSource.Cancel();
            tokenSource.Dispose();
            tokenSource = null;
        }



        //取寄す
        tokenSource = new CancellationTokenSource();
        CancellationToken token = tokenSource.Token;

        SerchHeartrate(token);
    }


    //Task使ったやつ
    async void SerchHeartrate(CancellationToken cancellTorken)
    {
        //コントローラー取得
        Heartrate_Title heartrate_Title = FindObjectOfType<Heartrate_Title>();
        heartrate_Title.Start_SearchingPort();


        //現在空いてるポートをもらってくる
        List<string> _portLine = new List<string>(SerialPort.GetPortNames());

        //探す用
        bool is_Open = false;
        await Task.Run( async () =>
        {
            foreach(var portname in _portLine)
            {
                //途中でキャンセルするときは条件文を現在のコード分岐から抜け出せる
                if(cancellTorken.IsCancellationRequested)
                    cancellTorken.ThrowIfCancellationRequested();

                // The "\\.\" prefix is the Windows device path form, which also reaches COM ports
                // numbered above 9.
                SerialPort serialport = new SerialPort(@"\\.\" + portname, baudRate, Parity.None, 8, StopBits.One);

                try
                {
                    //通信開始
                    serialport.Handshake = Handshake.None;
                    // With a 2000 ms timeout, a port that gives no reply makes ReadLine throw. The
                    // error is logged and the next port is tried.
                    serialport.ReadTimeout = 2000;
                    serialport.RtsEnable = true;
                    serialport.DtrEnable = true;
                    serialport.NewLine = "\n";
                    serialport.Open();

                    // Waits two seconds after opening before sending the query.
                    await Task.Delay(2000);


                    //ポートがあってるか？の確認をする
                    serialport.WriteLine("areyouheartrate");
                    string message = serialport.ReadLine();
                    Debug.Log(message);


                    //文言が合ってるかどうか
                    if (message.Split(',')[0] == "eyemot_heartrate\r")
                    {
                        Debug.Log("繋がった！");
                        // The loop does not stop at a match, so if several ports answer, the last
                        // one probed wins.
                        portName = portname;
                        is_Open = true;
                    }


                    serialport.DiscardInBuffer();
                    serialport.DiscardOutBuffer();

                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
                finally
                {
                    // 確認に使ったポートは閉じる
                    if(serialport.IsOpen)
                    {
                        serialport.Close();
                        serialport.Dispose();
                    }
                }
            }
        });

        // Back on the Unity thread after the await, so scene objects can be touched again; the
        // Title's icon only while the Title is still there.
        if (heartrate_Title != null)
            heartrate_Title.Stop_SearchingPort();
        COM_Text_Display();

        //シリアルが見つからなかった時は始めない
        if(portName == "NotFound_HeartRate")
            return;


        Open();
    
    }



    void OnApplicationQuit()
    {
        if(serialPort != null)
            serialPort.Close();
        isRunning_ = false;
    }

    //シーンを読み込んだら
    void OnSceneLoad(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        COM_Text_Display();
    }


    void COM_Text_Display()
    {
        //Canvasにあり
       COM_Desplay COMport = FindObjectOfType<COM_Desplay>();

       // Scenes without a COM_Desplay get no label update.
       if(COMport == null)
            return;
        
        if(portName ==  "NotFound_HeartRate")
        {
            //COM_Desplay.cs
            COMport.NotFoundCOM();
            return;
        }

       COMport.Set_ComText(portName);
    }
}
