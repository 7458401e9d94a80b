/*
 * Drives one letter key of the on-screen name keyboard, selected by hover dwell like the special
 * keys. Each key holds two strings shown in two text fields; ConvertWord swaps them, and Clicked
 * appends whichever is first to the shared name list, which PlayerNameManager reads to refresh the
 * input text. Update times the hover, shrinks a circle from 0.2 s and fires at 1 s, and a
 * one-second lockout follows each press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using TMPro;

public class WordPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //Draw circle when mouse is over.
	
	[SerializeField] private Image gazeCircle;           // 視線を表す円。UI>ImageのGameObjectを作っておいて、フィールドのインスペクタから持たせる

    [SerializeField] private TMP_Text firstWordText;     // 通常時の文字
    [SerializeField] private TMP_Text secondWordText;    // Shiftを押した時の文字

    public string thisFirstWord;                         // 通常時の文字保管場所
    public string thisSecondWord;                        // Shiftを押した時の文字保管場所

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
        // The inspector scale is kept so the circle can shrink from it and be restored on exit.
        gazeCircleScale = gazeCircle.transform.localScale;
        // The text fields are filled from the public strings, so the inspector values decide what
        // each key shows at start.
        firstWordText.text = thisFirstWord;
        secondWordText.text = thisSecondWord;

        selectSE = GameObject.Find("SE").GetComponent<AudioSource>();
    }

    // Update///////////////////////////////////////////////////////////////////
    private void Update()
    {

        if (mouseOver && (!delayFlag))
        {
            time = time + Time.deltaTime;

            if (time >= gazeDelayTime + 0.1f)
            {
                if (gazeCircle.enabled == false)
                {
                    gazeCircle.enabled = true;
                }
                // Same dwell curve as the special keys: at 0.8 s a base scale of 2 becomes 2 -
                // (0.8 - 0.2) * 2 = 0.8.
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
        // The check also covers direct calls, so a second press during the lockout adds nothing.
        if (!delayFlag)
        {
            // Only the first string is added, so after a swap the second character is what gets
            // typed.
            PlayerNameManager.NameList.Add(thisFirstWord);
            selectSE.Play();       // 選択したときの効果音を鳴らす
            StartCoroutine("Delay");
        }
    }

    // Called when invert word
    public void ConvertWord()
    {
        // Swapping twice restores the original pair, so each Shift press or UpArrow activation
        // toggles the key.
        string tmp = thisFirstWord;
        thisFirstWord = thisSecondWord;
        thisSecondWord = tmp;
        firstWordText.text = thisFirstWord;
        secondWordText.text = thisSecondWord;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
        gazeCircle.transform.localScale = gazeCircleScale;
        gazeCircle.enabled = false;

        if (gazeCircle.enabled)
        {
            gazeCircle.enabled = false;
        }

        // Resetting time keeps a partial hover from carrying over to the next enter.
        time = 0;
    }

    private IEnumerator Delay()
    {
        time = 0.0f;
        delayFlag = true;
        yield return new WaitForSeconds(1.0f);
        delayFlag = false;
    }
}
