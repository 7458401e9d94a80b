/*
 * Launches an external helper executable once per application run and keeps the launching object
 * alive across scenes. A tagged on-screen eye button, or the X key, toggles the helper's mouse
 * control by writing "mouse_on" or "mouse_off" lines to its standard input. The helper's standard
 * output is read asynchronously, and when it prints "StartUp" it is answered with "mouse_off".
 * After each active-scene change the tagged button is looked up again and recolored from the
 * static toggle state. On quit the helper is sent "exit", given up to 1.5 seconds, then killed.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExeAwake : MonoBehaviour
{
    public static Process cmdprocess { get; private set; }

    /// <summary>
    /// Static toggle state that outlives scene loads, so a newly found button is painted to match
    /// it: true is bright white, false is dim gray.
    /// </summary>
    static bool X_Push = false;

    Image eye_image;
    Button eye_button;

    /// <summary>
    /// Set by the first instance that passes Awake; together with process_flag it makes every later
    /// copy destroy itself, so the helper is started once.
    /// </summary>
    static GameObject exe_awake;

    public static bool process_flag = false;       //プロセス起動確認用フラグ

    private void ChangedActiveScene(Scene current, Scene next)
    {
        UnityEngine.Debug.Log("Scenes: " + (current.name ?? "Replaced") + ", " + next.name);

        SerchEyeMoTButtonImage();
    }

    // アクティブなシーンが遷移するたびに呼び出し
    private void SerchEyeMoTButtonImage()
    {
        // Every scene that becomes active needs a GameObject tagged exe_awake that carries both an
        // Image and a Button component.
        GameObject exe_awake_Object = GameObject.FindGameObjectWithTag("exe_awake");
        // 眼アイコン押下時の処理

        eye_image = exe_awake_Object.GetComponent<Image>();

        eye_button = exe_awake_Object.GetComponent<Button>();
        // Adds a listener on each call. Update depends on this listener, because pressing X only
        // invokes the button's onClick.
        eye_button.onClick.AddListener(() => ClickedGazeBtn());

        if (X_Push)
        {
            eye_image.color = new Color(1, 1, 1, 1);
        }
        else
        {
            eye_image.color = new Color(0.3f, 0.3f, 0.3f, 1);
        }
    }


    void Awake()
    {
        if (exe_awake == null)
        {
            if (process_flag == false)
            {
                Old_Process_Start();
                process_flag = true;
                exe_awake = this.gameObject;
                DontDestroyOnLoad(this.gameObject);

                // Registered only on the surviving instance; eye_image and eye_button stay unset
                // until the first active-scene change after this Awake.
                SceneManager.activeSceneChanged += ChangedActiveScene;
            }
            else
            {
                Destroy(this.gameObject);   //プロセス起動済みの場合二重生成を回避
            }

        }
        else
        {
            Destroy(this.gameObject);//プロセス起動済みの場合二重生成を回避
        }
    }
    void Old_Process_Start()               //Exeファイルの起動メソッド
    {
        UnityEngine.Debug.Log("Process_Start");

        // Standard output and input are both redirected below, which requires UseShellExecute to
        // be false. Output reaches OutputHandler line by line after BeginOutputReadLine, and input
        // carries the on, off and exit commands.
        cmdprocess = new();
        string exe_nam= "EyeMoTMouse.exe";

        // exeのパス
        cmdprocess.StartInfo.FileName = Application.dataPath + "\\..\\EyeMoTMouse\\" + exe_nam;

        // exe起動時に渡す値
        cmdprocess.StartInfo.Arguments = "30";

        //プロセス終了時にイベントを起こすかどうか
        cmdprocess.EnableRaisingEvents = true;

        // シェル実行を行わない
        cmdprocess.StartInfo.UseShellExecute = false;

        //ウィンドウを最小化する
        cmdprocess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;

        //exe側が起動したかどうかを読み取りに行く
        cmdprocess.StartInfo.RedirectStandardOutput = true;

        //Unityからexeに内容を送れる
        cmdprocess.StartInfo.RedirectStandardInput = true;

        /* データを受信した時のイベントハンドラを追加 */
        cmdprocess.OutputDataReceived += new DataReceivedEventHandler(OutputHandler);

        //実行
        cmdprocess.Start();
        //Exeから何かあった時のイベントハンドラ追加
        cmdprocess.BeginOutputReadLine();

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            eye_button.onClick.Invoke();
        }
    }

    /// <summary>
    /// Runs on the process's output-reading thread rather than Unity's main thread. Null or empty
    /// lines are ignored, other lines are trimmed and matched exactly, and unmatched text is
    /// dropped.
    /// </summary>
    void OutputHandler(object sender, DataReceivedEventArgs args)
    {
        // もし渡されたargsがnullかつ、空白もしくは空でない場合
        if (!string.IsNullOrEmpty(args.Data))
        {
            // 文字を手に入れる
            string str = args.Data.Trim();

            switch (str)
            {
                case "0":  // exe起動検知正常時
                    UnityEngine.Debug.Log("Yes!");
                    break;

                case "1":  // exe起動検知異常時
                    UnityEngine.Debug.Log("No!");
                    break;

                case "StartUp": //exeが起動した際に送る
                    // Answers the helper's startup report with mouse_off, so it begins with mouse
                    // control off, matching X_Push's initial false.
                    cmdprocess.StandardInput.WriteLine("mouse_off"); // 処理回してるよって知らせにいく
                    break;
            }
        }

    }


    private void OnApplicationQuit()
    {
        if (cmdprocess != null)
        {
            cmdprocess.StandardInput.WriteLine("exit");
            // Gives the helper up to 1500 ms to exit on its own before Kill is tried; any
            // exception from Kill or Dispose is swallowed by the empty catch.
            cmdprocess.WaitForExit(1500);           //すべてのプロセスが終わるまで処理を待つ

            try
            {
                /*プロセスを終了*/
                cmdprocess.Kill();
                cmdprocess.Dispose();
                cmdprocess = null;
            }
            catch
            {
                /*エラー*/
            }
        }


    }

    public void ClickedGazeBtn()
    {
        Scene scene = SceneManager.GetActiveScene();
        int idx= scene.buildIndex;
        UnityEngine.Debug.Log("SceneManager.ActiveScene " + idx.ToString());

        // Flips X_Push and sends the matching command: false to true paints the icon white and
        // sends mouse_on, while true to false paints it gray and sends mouse_off.
        if (X_Push == false)
        {
            eye_image.color = new Color(1, 1, 1, 1);
            cmdprocess.StandardInput.WriteLine("mouse_on");
            X_Push = true;
        }
        else if (X_Push == true)
        {
            eye_image.color = new Color(0.3f, 0.3f, 0.3f, 1);
            cmdprocess.StandardInput.WriteLine("mouse_off");
            X_Push = false;
        }
    }
}
