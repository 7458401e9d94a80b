/*
 * Listens to a SerialHandler for incoming sensor lines. Online, each line updates the BPM text
 * from its second comma-separated field, plays a heartbeat sound and pulses the heart image;
 * offline, lines are ignored. Any exception while handling a line, such as a line with no comma,
 * is caught and logged as a warning. That line's beat is then skipped, and later lines are still
 * handled.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// 心拍センサを動かすスクリプト
public class Heartrate_Online : MonoBehaviour
{
    private SerialHandler serialHandler;

    [SerializeField]
    private Image heartrate_Image;

    [SerializeField]
    TextMeshProUGUI text_BPM_Moniter;

    private SoundPlayer soundPlayer;

    private AudioSource audioSource;
    [SerializeField]
    private AudioClip audioClip;

    /// <summary>
    /// The heart's width at Start; each pulse begins and ends at this size.
    /// </summary>
    private float default_size;

    void Start()
    {
        serialHandler = FindObjectOfType<SerialHandler>();
        // The handler is removed in OnDestroy, so the SerialHandler keeps no reference to this object.
        serialHandler.OnDataReceived += OndatadRecived;
        audioSource = GetComponent<AudioSource>();
        soundPlayer = new SoundPlayer(audioClip, audioSource);
        default_size = heartrate_Image.GetComponent<RectTransform>().sizeDelta.x;
        
    }

    private void OnDestroy()
    {
        serialHandler.OnDataReceived -= OndatadRecived;
    }

    void Update()
    {

    }

    void OndatadRecived(string message)
    {
        try
        {
            HeartRateAction(message);
        }
        catch (System.Exception e)
        {

            Debug.LogWarning(e.Message);
        }
    }

    private void HeartRateAction(string message)
    {
        // With no comma, datas has a single element and datas[1] throws, so the text, pulse and
        // sound are all skipped for that line.
        string[] datas = message.Split(',');

        if (TitleUI.network == "Online")
        {
            // The field is used as text without parsing, e.g. "12,80" shows "BPM80".
            text_BPM_Moniter.text = "BPM" + datas[1];

            StartCoroutine(HeatMove());
            soundPlayer.Play();
        }
    }

    /// <summary>
    /// Each message starts a new coroutine without stopping the previous one. Every pulse starts
    /// from the size the heart had at Start, so overlapping pulses still end at that size.
    /// </summary>
    public IEnumerator HeatMove()
    {
        RectTransform heatimage_rect = heartrate_Image.GetComponent<RectTransform>();

        float min_size = default_size;
        // The upper size is fixed. If default_size is above 70, neither loop runs and the pulse
        // only flashes the colour.
        float max_size = 70f;

        Color on_color = new Color(1f, 0.5f, 1f);

        Color off_color = new Color(0.5f, 0.25f, 0.5f);

        heartrate_Image.color = on_color;

        float image_size = min_size;

        while (image_size <= max_size)
        {
            heatimage_rect.sizeDelta = new Vector2(image_size, image_size);
            yield return null;
            image_size += 10;
        }

        image_size = max_size;

        while (image_size >= min_size)
        {
            heatimage_rect.sizeDelta = new Vector2(image_size, image_size);
            yield return null;
            image_size -= 10;
        }

        heartrate_Image.color = off_color;
    }
}
