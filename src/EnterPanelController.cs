/*
 * A gaze-dwell Enter key for the name keyboard. While the pointer stays on it, Update accumulates
 * time, shows a shrinking circle after 0.2 s and calls Clicked at 1 s. Clicked joins the typed
 * characters from PlayerNameManager.NameList, stores them with SaveGame under "PlayerName",
 * publishes the name to PlayerNameManager and the name text, hides the keyboard and triggers the
 * settings canvas back button. Moving the pointer off the key resets the timer and the circle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using BayatGames.SaveGameFree;

public class EnterPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]private Image gazeCircle;
    [SerializeField]private TMP_Text nameText;
    [SerializeField]private GameObject keyBoardPanel;
    public string key;
    const string NAMEKEY = "PlayerName";
    bool mouseOver;
    bool delayFlag;
    float circleScale;
    float time;

    Vector3 gazeCircleScale;
    AudioSource selectSE;

    void Start()
    {
        time = 0;
        circleScale = 0;
        delayFlag = false;
        mouseOver = false;
        gazeCircleScale = gazeCircle.transform.localScale;

        // SE取得
        selectSE = GameObject.Find("SE").GetComponent<AudioSource>();
		// These scene lookups replace whatever the Inspector set, so every scene using this key
		// needs objects at these exact paths.
		keyBoardPanel = GameObject.Find("Canvas/KeyBoardBackground");
		nameText = GameObject.Find("Canvas/PlayerNameText").GetComponent<TMP_Text>();
    }

    //マウスが乗っている場合は、毎フレームtimeを足していく
    void Update()
    {
        // While delayFlag is set by Delay, dwell stops accumulating for one second.
        if (mouseOver && delayFlag == false)
        {
            time += Time.deltaTime;
            if (time >= 0.2f)
            {
                if (gazeCircle.enabled != true) gazeCircle.enabled = true;

                // The circle shrinks linearly from full size to 20%. With a base scale of 1: time
                // 0.6 gives 0.6, and time 1.0 gives 0.2 just before Clicked fires.
                circleScale = gazeCircleScale.x - (time - 0.2f) * gazeCircleScale.x;
                gazeCircle.transform.localScale = new Vector3(circleScale, circleScale);
                if(time >= 1f)
                {
                    Clicked();
                }
            }
        }
    }

    //１秒経った時、画面をOFFにして、入力された名前を保存し、終了.
    //名前を変えたくなったら短冊をクリックすればよい.
    public void Clicked()
    {
        if (key == "Enter")
        {
            string str = "";
            for (int i = 0; i < PlayerNameManager.NameList.Count;++i)
            {
                str = str + PlayerNameManager.NameList[i] ;
            }
            // Zeroing time here and clearing mouseOver below stop Update from firing Clicked again
            // on the next frame. The pointer must leave and re-enter to start a new dwell.
            time = 0;
            if (str == "")
            {
                // With nothing typed, the empty string is saved while the default name is shown
                // and published.
                str = PlayerNameManager.DefaultName;
                SaveGame.Save(NAMEKEY,"");
            }
            else
            {
                SaveGame.Save(NAMEKEY, str);
            }
            mouseOver = false;
            gazeCircle.transform.localScale = gazeCircleScale;
            gazeCircle.enabled = false;
            nameText.text = str;
            PlayerNameManager.MyName = str;
            PlayerNameManager.playerName = str;
            keyBoardPanel.SetActive(false);

            FindObjectOfType<AudioSetting_Canvas>().BackButton_Push();
            
        }
        // The sound plays whatever key is set, not only for Enter.
        selectSE.Play();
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
        if (gazeCircle.enabled) gazeCircle.enabled = false;
        time = 0;
    }

    IEnumerator Delay()
    {
        time = 0;
        delayFlag = true;
        yield return new WaitForSeconds(1f);
        delayFlag = false;
    }
}
