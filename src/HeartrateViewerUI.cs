/*
 * The heart-rate viewer's UI: text setters, canvas and panel toggles, a progress slider, a
 * four-second "finished" message and a heart pulse animation. HeartMoveAsync grows the heart image
 * from its starting height to 1.3 times that size over 0.1 s and back again, sampling a two-key
 * AnimationCurve each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeartrateViewerUI : MonoBehaviour
{
    [SerializeField]TextMeshProUGUI text_BPM;
    [SerializeField]TextMeshProUGUI text_RRI;
    [SerializeField]Image image_Heart;
    [SerializeField]Canvas canvas_Viewer;
    [SerializeField]Button TestModeButton;
    [SerializeField]TextMeshProUGUI text_FinishTest;
    [SerializeField]GameObject Panel_TestMode;
    [SerializeField]Slider Slider_TestTime;

    readonly Color On_Color = new Color(255,128,255);
    readonly Color Off_Color = new Color(128,64,128);


    float max_Scall;
    float min_Scall;
    
    
    void Start()
    {
        // The pulse size comes from the heart's height at start. For example, a height of 100
        // gives max 130 and min 100.
        max_Scall = (image_Heart.gameObject.GetComponent<RectTransform>().rect.height) * 1.3f;
        min_Scall = image_Heart.gameObject.GetComponent<RectTransform>().rect.height;
    }

    //ビューアーの表示 ボタンから
    public void ViewerOpen() => canvas_Viewer.enabled = true;
    public void ViewerClose() => canvas_Viewer.enabled = false;
    


    //テキストの書き換え
    public void Set_BPMText(string text) => text_BPM.text = "BPM : " + text;
    public void Set_RRIText(string text) => text_RRI.text = "RRI : " + text + "(s)";
    
    //テストモード
    public void SetActive_InTestMode(bool is_active) => Panel_TestMode.SetActive(is_active);
    public void SetInteractable_TestModeButton(bool is_interactable) => TestModeButton.interactable = is_interactable;
    public void Display_TestTime(float rate) => Slider_TestTime.value = rate;
    //テストが終わったときの文言
    public IEnumerator DisplayText_FinishTest()
    {
        const float seconds = 4f;

        text_FinishTest.enabled = true;

        yield return new WaitForSeconds(seconds);

        text_FinishTest.enabled = false;
    }



    //心臓アニメーション
    public IEnumerator HeartMoveAsync()
    {
        RectTransform rect = image_Heart.GetComponent<RectTransform>();


        float zero = 0f;
        float delta = 0f;
        float anima_time = 0.1f;
        AnimationCurve keyframe;

        // Keys built this way have zero tangents, so the size eases in and out instead of changing
        // linearly.
        keyframe = new AnimationCurve(new Keyframe(zero,min_Scall),new Keyframe(anima_time,max_Scall));
        // The do-while runs at least one frame. On the last frame delta may pass 0.1, and Evaluate
        // clamps to the last key, so the size ends exactly at max.
        do
        {
            delta += Time.deltaTime;
            float set = keyframe.Evaluate(delta);
            rect.sizeDelta = new Vector2(set,set);
            yield return null;
        }while(delta < anima_time);


        delta = 0f;
        // The reverse curve brings the size back to the starting height, so the pulse ends where
        // it began.
        keyframe = new AnimationCurve(new Keyframe(zero ,max_Scall),new Keyframe(anima_time,min_Scall));
        do
        {
            delta += Time.deltaTime;
            float set = keyframe.Evaluate(delta);
            rect.sizeDelta = new Vector2(set,set);
            yield return null;
        }while(delta < anima_time);   
    }

}
