/*
 * Handles special on-screen keys that fire after a pointer or gaze stays over them for one second.
 * Update accumulates hover time, shows a shrinking circle from 0.2 seconds and calls Clicked at 1
 * second; leaving the key resets both. Clicked either flips all letter panels or removes the last
 * name entry, depending on the key string, then plays the shared SE sound and starts a one-second
 * lockout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

// バックスペースとか反転とか。

public class SpetialPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    //Draw circle when mouse is over.

    [SerializeField] private Image gazeCircle;           // 視線を表す円。UI>ImageのGameObjectを作っておいて、フィールドのインスペクタから持たせる

    [SerializeField] private Text thisWordText;          // 今のキー
    [SerializeField] private Image arrowImage;           // バックで使うイメージ
    public string key;                                         // バックで使う文字列

    private bool mouseOver;                     // マウスが今オーバーしてるか否か用のフラグ
    private bool delayFlag;               // 連続してクリックできないようにするフラグ

    private float circleScale;              // 視線を表す円のサイズ
    private float time;                     // カウントする時間
    private float gazeDelayTime;            // 何秒後に視線を表示するか

    private Vector3 gazeCircleScale;        // Gaze Circleのサイズを格納しておく変数

    private AudioSource selectSE = null;    // クリックさえたときの効果音

   // Start/////////////////////////////////////////////////////////////////////
    private void Start()
    {
        time = 0.0f;
        gazeDelayTime = 0.1f;
        circleScale = 0.0f;
        delayFlag = false;
        mouseOver = false;
        gazeCircleScale = gazeCircle.transform.localScale;

        // Needs a scene object named SE with an AudioSource; the letter panels look up the same
        // object.
        selectSE = GameObject.Find("SE").GetComponent<AudioSource>();
        // The UpArrow key shows only its arrow image, centred, with no text.
        if (key == "UpArrow")
        {
            arrowImage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            thisWordText.text = "";
        }
    }

    // Update///////////////////////////////////////////////////////////////////
    private void Update()
    {  

        if (mouseOver && (!delayFlag))
        {
            time = time + Time.deltaTime;

            // gazeDelayTime plus 0.1 is 0.2 seconds, the same offset used in the scale formula, so
            // the circle appears at full size.
            if (time >= gazeDelayTime + 0.1f)
            {
                if (gazeCircle.enabled == false)
                {
                    gazeCircle.enabled = true;
                }
                // Scale falls linearly from full at 0.2 s to 20 percent at 1.0 s, e.g. a base of 1
                // gives 1 - (0.6 - 0.2) = 0.6 at 0.6 s.
                circleScale = gazeCircleScale.x - ((time - 0.2f) * gazeCircleScale.x);
                gazeCircle.transform.localScale = new Vector3(circleScale, circleScale);

                if (time >= 1.0f)
                {
                    Clicked();
                }
            }


        }

    }

    // Function that is called when passing of line of sight is detected
    public void Clicked()
    {
        // Any other key value only plays the sound and starts the lockout.
        switch (key)
        {
            case "UpArrow":
                foreach (GameObject Letter in PlayerNameManager.WordPadList)
                {
                    Letter.GetComponent<WordPanelController>().ConvertWord();
                }
                break;
            case "LeftArrow":
                if (PlayerNameManager.NameList.Count != 0)
                {
                    PlayerNameManager.NameList.RemoveAt(PlayerNameManager.NameList.Count - 1);

                }
                break;
        }

        selectSE.Play();       // 選択した時の効果音を鳴らす
        // Delay resets time and blocks Update's counting, so a held hover repeats the key only
        // after the lockout plus another full dwell.
        StartCoroutine("Delay");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
        // Restoring the stored scale and hiding the circle readies it for the next hover.
        gazeCircle.transform.localScale = gazeCircleScale;
        gazeCircle.enabled = false;

        if (gazeCircle.enabled)
        {
            gazeCircle.enabled = false;
        }

        time = 0;
    }

    /// <summary>
    /// Started by name through StartCoroutine, so renaming this method would stop the lockout from
    /// running.
    /// </summary>
    private IEnumerator Delay()
    {
        time = 0.0f;
        delayFlag = true;
        yield return new WaitForSeconds(1.0f);
        delayFlag = false;
    }
}
