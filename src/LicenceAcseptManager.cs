/*
 * Shows a licence-acceptance canvas at startup unless a text file in the streaming assets folder
 * already starts with the line OK. Awake wires both buttons first and then reads the file, so the
 * canvas state is settled before any click can happen. Yes overwrites the file with OK plus date,
 * user, host and hardware lines and hides the canvas; No overwrites it with No and quits the
 * application.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boot時のライセンス同意確認
/// </summary>
public class LicenceAcseptManager : MonoBehaviour
{
    /// <summary>
    /// Built with a backslash separator; both button handlers and the startup check share this
    /// path.
    /// </summary>
    private static readonly string LicencePath = Application.streamingAssetsPath + "\\LicenceAccept.txt";//ライセンス確認に保存するファイルのパス
    private const string LicenceAcceptName = "LicenceAccept";//ライセンスファイルの名前

    [SerializeField] private Canvas LicenceCanvas;//ライセンス確認のCanvas
    [SerializeField] private Button Y_Btn, N_Btn;//YesかNoのボタン

    //効果音Audio Player
    [SerializeField] AudioSource selectSE = null;

    private void Awake()
    {
        //Yesボタンを押す
        Y_Btn.onClick.AddListener(() =>
        {
            // Passing false replaces any earlier content, so the first line is always the answer
            // just given, and that line is the only one the startup check reads.
            StreamWriter SW = new StreamWriter(LicencePath, false);
            SW.WriteLine("OK");

            // 以下は動作環境の集計項目。
            SW.WriteLine("Date:" + System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));    // 動作開始日時
            SW.WriteLine("UserName:" + System.Environment.UserName);            // ユーザー名
            SW.WriteLine("Host:" + System.Environment.MachineName);             // PC名
            SW.WriteLine("OS:" + SystemInfo.operatingSystem.ToString());        // OS
            SW.WriteLine("CPU:" + SystemInfo.processorType.ToString());         // CPU
            SW.WriteLine("GPU:" + SystemInfo.graphicsDeviceName.ToString());    // GPU
            SW.WriteLine("GPU_API:" + SystemInfo.graphicsDeviceType.ToString());// GPUAPI
            SW.WriteLine("Memory:" + SystemInfo.systemMemorySize.ToString() + "MB"); // Memory

            SW.Close();
            LicenceCanvas.enabled = false;
            selectSE.Play();       // 選択したときの効果音を鳴らす
        });

        //Noボタンを押す
        N_Btn.onClick.AddListener(() =>
        {
            StreamWriter SW = new StreamWriter(LicencePath, false);
            SW.WriteLine("No");
            SW.Close();
            //Application.Quits this only works in build
            Application.Quit();
            selectSE.Play();       // 選択したときの効果音を鳴らす
        });

        // A missing file, or any first line other than OK (including No or an empty file, where
        // ReadLine returns null), shows the canvas again.
        if (File.Exists(LicencePath))
        {
            using (StreamReader SR = new StreamReader(LicencePath))
            {
                if (SR.ReadLine() != "OK")
                {
                    LicenceCanvas.enabled = true;
                }
                else LicenceCanvas.enabled = false;
            }
        }
        else LicenceCanvas.enabled = true;
    }
}
