/*
 * Records the pointer position as gaze data and turns a recording into heat-map images. Space
 * starts a recording: it stamps playDate, clears the three static lists and hides old images, and
 * then FixedUpdate appends time, x and y each physics step. S stops recording. The samples are
 * written to a CSV under YOUR_RECORD, HeatMap_Calc runs twice on a worker thread, and the _HM and
 * _Line PNGs with the same playDate stamp are loaded into two screen-sized Image canvases.
 * countstop gates sampling: it is 1 before a start and after a map is made, and 0 while recording.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class GazeView : MonoBehaviour
{
    [SerializeField]private GameObject hm_canvas;
    [SerializeField]private GameObject line_canvas;
    /// <summary>
    /// This path is relative to the process working directory and uses Windows backslash
    /// separators.
    /// </summary>
    private const string app_path = ".\\YOUR_RECORD";
    // グローバル変数
    static List<float> Eyepos_x = new List<float>();
    static List<float> Eyepos_y = new List<float>();
    static List<float> GameTime = new List<float>();
    private string playDate;
    private float timer;
    private int[,] pos_calc;
    private int[] resolution;
    private int datacount;
    /// <summary>
    /// count is the number of samples appended since the last start, and equals the lists' length
    /// while recording.
    /// </summary>
    private int count;
    private int countend;
    private int countstop;

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {
        //起動終了フラグ
        countstop = 1;
        //GameObjectのキャンバスの画面比率を合わせる
        hm_canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        // Sizing both canvases to the screen in pixels makes the loaded images cover the full
        // screen.
        line_canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
    }    /// <summary>
    /// Startボタンの処理    /// </summary>
    public void StartMethod()
    {
        //日時情報の取得
        playDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        //データカウントを初期化
        count = 0;
        //タイマーを初期化
        timer = 0.0f;
        //ストップフラグを0に
        countstop = 0;
        //データが記録されてたら削除
        GameTime.Clear();
        if (Eyepos_x != null)
        {
            Eyepos_x.Clear();
            Eyepos_y.Clear();
        }
        else
        {
            Eyepos_x = new List<float>();
            Eyepos_y = new List<float>();
        }
        // Hides any heat map from the previous run while the new one records.
        ResetMethod();
        Debug.Log("HeatMap_Start");
    }    /// <summary>
    /// ヒートマップを再描画
    /// </summary>
    public void HeatMapCrateing()
    {
        CreateHeatMap_Async(false);
        Debug.Log("HeatMap_End");
    }    /// <summary>
    /// STOPボタンの処理
    /// </summary>
    public void ResetMethod()
    {
        hm_canvas.SetActive(false);
        line_canvas.SetActive(false);
    }    /// <summary>
    /// 毎フレームの処理
    /// </summary>
    void FixedUpdate()
    {
        //記録中
        if (countstop == 0)
        {
            //タイマーに処理間隔を加算
            timer += Time.deltaTime;//経過時刻に加算
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so timestamps advance by
            // that interval (0.02 s by default), not by frame time.
            GameTime.Add(timer);
            //座標格納
            Eyepos_x.Add(Input.mousePosition.x);
            Eyepos_y.Add(Input.mousePosition.y);
            count++;
        }
    }

    // キーは毎フレーム見る（FixedUpdateのないフレームの入力も取りこぼさない）
    void Update()
    {
        // キー入力でｶｳﾝﾄ開始
        if (Input.GetKeyDown(KeyCode.Space))//Spaceキー
        {
            StartMethod();
        }
        // S also works mid-recording, because CreateHeatMap_Async sets countstop to 1 and so ends
        // sampling.
        if (Input.GetKeyDown(KeyCode.S))//Sキー
        {
            HeatMapCrateing();
        }
    }    /// <summary>
    /// ヒートマップ生成
    /// </summary>
    private async void CreateHeatMap_Async(bool is_counting)
    {
        //ｶｳﾝﾄ中
        if (is_counting)
        {
            // With is_counting true, the last 50 samples are dropped; a run shorter than 50 samples
            // would make countend negative.
            countend = count - 50;
        }
        else
        {
            // HeatMapCrateing passes false, so every recorded sample is used.
            countend = count;
        }
        Debug.Log("count" + count.ToString());
        Debug.Log("countend" + countend.ToString());
        //ヒートマップ生成終了フラグ
        countstop = 1;
        //視線配列生成
        datacount = countend;
        // Rows are sized by the list length, and only the first datacount rows are filled. Calc
        // receives datacount to know how many rows hold data.
        pos_calc = new int[Eyepos_x.Count, 2]; //視線
        resolution = new int[2]; //画面サイズ
        resolution[0] = Screen.width;
        resolution[1] = Screen.height;
        // StartCoroutine runs EyeLog at once up to its first yield, and that yield comes after the
        // file is closed, so the CSV is complete before the copy.
        StartCoroutine(EyeLog());
        for (int i = 0; i < datacount; i++)
        {
            pos_calc[i, 0] = (int)Eyepos_x[i];
            pos_calc[i, 1] = (int)Eyepos_y[i];
            Debug.Log((int)Eyepos_x[i] + ":" + (int)Eyepos_y[i]);
        }


        // Running Calc on the thread pool keeps the frame loop running. It reads pos_calc,
        // resolution, datacount and playDate, so pressing Space before it finishes changes
        // playDate under both this work and DelayMethod.
        await Task.Run(()=>{
            HeatMap_Calc_Method_Async();
        });
        // The continuation after await runs back on Unity's main thread, so the coroutine and
        // canvas changes are allowed here.
        StartCoroutine(DelayMethod());
    }

    private void HeatMap_Calc_Method_Async()
    {
            //ヒートマップの計算
            var calc = new HeatMap_Calc.Calc_Class();

            //ヒートマップ計算開始
            calc.Calc(pos_calc, resolution, datacount, 30, true, false, false, playDate, "");
            calc.Calc(pos_calc, resolution, datacount, 30, false, true, false, playDate, "");
    }

    private IEnumerator HeatMap_Calc_Method()
    {
                //ヒートマップの計算
            var calc = new HeatMap_Calc.Calc_Class();

            //ヒートマップ計算開始
            calc.Calc(pos_calc, resolution, datacount, 30, true, false, false, playDate, "");
            calc.Calc(pos_calc, resolution, datacount, 30, false, true, false, playDate, "");

            yield return null;
    }

    /// <summary>
    /// 視線情報をCSVファイルに出力する
    /// </summary>
    /// <returns></returns>
    private IEnumerator EyeLog()
    {
        //ファイルが存在しなければ作成
        string dirPath = app_path;
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
        //ファイルの書き込み作業部分
        System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
        // The file is opened in append mode, so a second write with the same playDate adds to the
        // existing file.
        StreamWriter sw = new StreamWriter(dirPath + "\\" + playDate + ".csv", true, enc);//追記モード
        //記録用フォーマット
        sw.WriteLine("#Date");
        sw.WriteLine(playDate);
        // These writes produce a "#" line and an empty line using "\n", while the WriteLine calls
        // use the platform newline.
        sw.Write("#");
        sw.Write("\n");
        sw.Write("\n");
        sw.WriteLine("#Screen_X,Screen_Y,GazeDataCount");
        // Holds screen width, height and sample count, for example "1920,1080,500".
        sw.WriteLine(resolution[0].ToString() + "," + resolution[1].ToString() + "," + datacount.ToString());
        sw.WriteLine("#GameTime,Gaze_X,Gaze_Y");
        //ここからCSVにデータ出力
        for (int i = 0; i < datacount; i++)
        {
            // Time is written with three decimals; x and y use default float formatting.
            sw.Write(GameTime[i].ToString("f3"));
            sw.Write(",");
            sw.Write(Eyepos_x[i]);
            sw.Write(",");
            sw.Write(Eyepos_y[i]);
            sw.WriteLine("");
        }
        sw.Flush();
        sw.Close();
        yield return null;
    }    /// <summary>
    /// ヒートマップを表示
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayMethod()
    {
        //PNGを読み込み，テクスチャの設定を行う
        Texture2D texture_windows = ReadPng(".\\YOUR_RECORD\\" + playDate + "_HM.png");
        Texture2D texture_lines = ReadPng(".\\YOUR_RECORD\\" + playDate + "_Line.png");

        Sprite sprite_w, sprite_l;
        sprite_w = Sprite.Create(texture_windows, new Rect(0, 0, texture_windows.width, texture_windows.height), Vector2.zero);
        sprite_l = Sprite.Create(texture_lines, new Rect(0, 0, texture_lines.width, texture_lines.height), Vector2.zero);

        // イメージコンポーネントへのスプライト読み込み
        hm_canvas.SetActive(true);
        line_canvas.SetActive(true);
        hm_canvas.GetComponent<Image>().sprite = sprite_w;
        line_canvas.GetComponent<Image>().sprite = sprite_l;
        yield return null;
    }    /// <summary>
    /// 画像を取得
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static Texture2D ReadPng(string path)
    {
        byte[] bytes = ReadPngFile(path);
        // A PNG starts with an 8-byte signature and then the IHDR chunk's length and type, so
        // width and height are the big-endian 4-byte values at offsets 16 and 20. For example,
        // bytes 0,0,7,128 give ((0*256+0)*256+7)*256+128 = 1920.
        int pos = 16;
        int width = 0;
        for (int i = 0; i < 4; i++)
        {
            width = width * 256 + bytes[pos++];
        }
        int height = 0;
        for (int i = 0; i < 4; i++)
        {
            height = height * 256 + bytes[pos++];
        }
        Texture2D texture = new Texture2D(width, height);
        // LoadImage resizes the texture to the decoded image, so the header size only sets the
        // initial allocation.
        texture.LoadImage(bytes);
        return texture;
    }    /// <summary>
    /// PnGバイナリデータを読み込む
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static byte[] ReadPngFile(string path)
    {
        // FileMode.Open throws if the PNG does not exist. The whole file is read into memory in
        // one call.
        BinaryReader bin = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read));
        byte[] values = bin.ReadBytes((int)bin.BaseStream.Length);
        bin.Close();
        return values;
    }}
