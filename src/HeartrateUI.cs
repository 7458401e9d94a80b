/*
 * Shows one player's heart-rate panel: a name, a BPM label and a heart image that pulses. Its
 * public methods are PUN RPC targets, so a remote client can toggle visibility, set the name and
 * BPM, and trigger a beat; setting a BPM also makes the panel visible. HeartMove stops any running
 * pulse before starting a new one, so two pulses never run at once.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



public class HeartrateUI : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private TextMeshProUGUI Text_PlayerName;

    [SerializeField]
    private TextMeshProUGUI Text_BPMValue;

    [SerializeField]
    private Image Image_Heart;

    [SerializeField]
    private Image Backimgae;

    [SerializeField]
    private Image Bpm_MoniterImage;

    /// <summary>
    /// Kept in step with the enabled state of all five UI parts by Is_Active.
    /// </summary>
    private bool is_Active = false;

    public bool Get_IsActive
    {
        get { return is_Active; }
    }

    [PunRPC]
    public void Is_Active(bool value)
    {
        is_Active = value;
        Text_PlayerName.enabled = value;
        Text_BPMValue.enabled = value;
        Image_Heart.enabled = value;
        Backimgae.enabled = value;
        Bpm_MoniterImage.enabled = value;
    }

    [PunRPC]
    public void Set_PlayerName(string player_name)
    {
        Text_PlayerName.text = player_name;
    }

    private void Start()
    {
        RectTransform heatimage_rect = Image_Heart.GetComponent<RectTransform>();

        // The pulse range runs from the heart's size at Start to double that size, e.g. from 50 to
        // 100.
        min_Size = heatimage_rect.sizeDelta.x;
        max_Size = min_Size * 2;
    }

    public void Update()
    {
       
    }

    [PunRPC]
    public void Set_BPMValue(float bpm_value)
    {
        Is_Active(true);
        bpm = bpm_value;
        // "f0" rounds to a whole number, e.g. 72.6 shows as "BPM:73".
        Text_BPMValue.text = $"BPM:{bpm_value.ToString("f0")}";
    }

    System.Collections.IEnumerator coroutine = null;

    [PunRPC]
    public void HeartMove()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        coroutine = null;
        coroutine = enumerator_Heartmove();
        StartCoroutine(coroutine);
    }


    private Color on_color = new Color(1f, 0.5f, 1f);

    private Color off_color = new Color(0.5f, 0.25f, 0.5f);

    private float bpm;

    private float min_Size;

    private float max_Size;

    private IEnumerator enumerator_Heartmove()
    {
        RectTransform heatimage_rect = Image_Heart.GetComponent<RectTransform>();

        Image_Heart.color = on_color;

        float image_size = min_Size;

        // The heart grows 10 units per frame and then shrinks back. With sizes 50 to 100 that is 6
        // frames up and 6 frames down before the dim colour returns.
        while (image_size <= max_Size)
        {
            heatimage_rect.sizeDelta = new Vector2(image_size, image_size);
            yield return null;
            image_size += 10;
        }

        image_size = max_Size;

        while (image_size >= min_Size)
        {
            heatimage_rect.sizeDelta = new Vector2(image_size, image_size);
            yield return null;
            image_size -= 10;
        }

        Image_Heart.color = off_color;
    }
}
