/*
 * Shows a heart-rate reading as text and pulses a heart image once per reading. Set_UI must run
 * first: it stores the text and image, takes the image's current width as the rest size and twice
 * that as the peak. Each HeartRateHandller call rewrites the text and restarts the pulse
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HeartrateRaceUIController : MonoBehaviour, IHeartrateUIController
{

    TextMeshProUGUI bpm_Text;

    Image image_Heart;

    private Color on_color {get;} = new Color(1f,0.5f,1f);
    private Color off_color {get;} = new Color(0.5f,0.25f,0.5f);

    IEnumerator routine_Heartmove;

    private float min_Size, max_Size;

    public void Set_UI(TextMeshProUGUI text_bpm, Image image_heart)
    {
        bpm_Text = text_bpm;

        image_Heart = image_heart;

        var recttransform = image_Heart.GetComponent<RectTransform>();
        // Vector2で返ってくる
        min_Size = recttransform.sizeDelta.x;
        max_Size = min_Size * 2f;
    }
    
    public void HeartRateHandller(float bpm)
    {
        Set_BpmText(bpm);

        HeartMove();
    }

    private void Set_BpmText(float bpm)
    {
        bpm_Text.text = "BPM : " + bpm.ToString("f0");
    }

    // 心拍くん動かす
    private void HeartMove()
    {
        // Stopping first keeps two pulses from writing sizeDelta at once; a pulse cut off midway
        // leaves its size and on color until the new pulse overwrites them.
        if (routine_Heartmove != null) StopCoroutine(routine_Heartmove);
        routine_Heartmove = null;

        routine_Heartmove = async_Heartmove();
        StartCoroutine(routine_Heartmove);
    }

    IEnumerator async_Heartmove()
    {
        RectTransform heatimage_rect = image_Heart.GetComponent<RectTransform>();
        float delta = 0f;
        float time = 0.1f;
        var keyframe = new AnimationCurve(new Keyframe[]
        {
            new Keyframe(0f,min_Size),
            new	Keyframe(time,max_Size)
        });

        image_Heart.color = on_color;
        while(true)
        {
            delta += Time.deltaTime;
            // delta climbs past 0.1 s along the curve, then falls back below 0, so the image grows
            // from min_Size to max_Size and shrinks back. Both axes get the same value, which
            // makes the image square.
            heatimage_rect.sizeDelta = new Vector2(keyframe.Evaluate(delta),keyframe.Evaluate(delta));
            yield return null;

            if(delta > time)break;
        }

        while(true)
        {
            delta -= Time.deltaTime;
            heatimage_rect.sizeDelta = new Vector2(keyframe.Evaluate(delta),keyframe.Evaluate(delta));
            yield return null;

            if(delta < 0f)break;
        }
        
        image_Heart.color = off_color;

    }
}
