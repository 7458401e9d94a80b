/*
 * Pulses a heart icon and plays a sound each time the scene's SerialHandler raises OnDataReceived,
 * and spins a connection icon while a port search runs. Start builds the SoundPlayer and
 * subscribes to both events, and the next sceneLoaded event removes both subscriptions.
 * Start_SearchingPort and Stop_SearchingPort share the searching_port field, so this class runs
 * one spin coroutine at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Heartrate_Title : MonoBehaviour
{
    SerialHandler serialHandler;

    [SerializeField]
    Image image_Heartrate;

    [SerializeField]
    private Image InConnectIcon; 
    private const float min_Size = 60;
    private const float max_Size = 100;

    private readonly Color on_Color = new Color(1.0f, 0.5f, 1.0f, 1);
    private readonly Color off_Color = new Color(0.5f, 0.25f, 0.5f, 1);
    private RectTransform heatimage_rect;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    SoundPlayer soundPlayer; 

    [SerializeField]
    AudioClip soundEffect;

    IEnumerator searching_port;
    const float speed_SherchingIcon_Rotate = 1;

    void Start()
    {
        this.soundPlayer = new SoundPlayer(soundEffect, this.audioSource);
        Add_HeartrateEvent();

        //シーンを遷移する際の関数を設定
        SceneManager.sceneLoaded += SceneLoaded;
    }

    public void Add_HeartrateEvent()
    {
        // Subscribes to the first SerialHandler that FindObjectOfType returns; the scene must
        // contain one for the subscription line to succeed.
        serialHandler = FindObjectOfType<SerialHandler>();
        serialHandler.OnDataReceived += OndatadRecived;
        
    }

    private void OndatadRecived(string message)
    {
        // Each message starts a new HeartMove without stopping earlier ones, so messages that
        // arrive close together run overlapping animations on the same RectTransform.
        StartCoroutine(HeartMove());
        soundPlayer.Play();
    }

    public IEnumerator HeartMove()
    {
        heatimage_rect = image_Heartrate.GetComponent<RectTransform>();
        image_Heartrate.color = on_Color;
        // The size changes by (100 - 60) / 4 = 10 per frame, going 60, 70, 80, 90, 100. It then
        // holds for 0.5 s, shrinks from 100 back to 60 in the same steps, and finally restores
        // off_Color.
        float image_size = min_Size;
        while (image_size <= max_Size)
        {
            heatimage_rect.sizeDelta = new Vector2(image_size, image_size);
            yield return null;
            image_size += (max_Size - min_Size) / 4;
        }
        yield return new WaitForSeconds(0.5f);

        image_size = max_Size;
        while (image_size >= min_Size)
        {
            heatimage_rect.sizeDelta = new Vector2(image_size, image_size);
            yield return null;
            image_size -= (max_Size - min_Size) / 4;
        }

        image_Heartrate.color = off_Color;
    }

    //シーン遷移検知
    void SceneLoaded(Scene nextScene, LoadSceneMode mode)
    {
        //シーンから移動する際にシーンから移動するインスタンスと結びついたイベントを解除する
        serialHandler = FindObjectOfType<SerialHandler>();
        // Unsubscribes both handlers at the scene load that leaves this scene, so neither fires on
        // a destroyed object.
        serialHandler.OnDataReceived -= OndatadRecived;
        SceneManager.sceneLoaded -= SceneLoaded;
    }


    public void Start_SearchingPort()
    {
        if (searching_port != null)
        {
            StopCoroutine(searching_port);
        }

        searching_port = null;
        // A fresh enumerator is needed each time, because starting the old one again would
        // continue from where it was stopped instead of from the beginning.
        searching_port=Sherch_Port();

        StartCoroutine(searching_port);
    }

    public void Stop_SearchingPort()
    {
        if (searching_port != null)
        {
            StopCoroutine(searching_port);
        }

        // Resets the rotation to zero so the icon does not stay tilted at the angle where the spin
        // stopped.
        InConnectIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);

    }

    IEnumerator Sherch_Port()
    {
        RectTransform rect=InConnectIcon.GetComponent<RectTransform>();
        while (true)
        {
            // Rotates 1 degree per frame, so the speed depends on frame rate: at 60 fps the icon
            // turns 60 degrees per second.
            rect.Rotate(0, 0, speed_SherchingIcon_Rotate);
            yield return null;
        }
    }
}
