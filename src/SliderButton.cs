using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicks its button after the pointer dwells on it for 1.5 s.
/// </summary>
public class SliderButton : MonoBehaviour , IRaycastDwellUI
{

    Button this_Button;
    Slider dwell_Slider;

    private void Start()
    {
        this_Button = GetComponent<Button>();
        dwell_Slider = GetComponentInChildren<Slider>();

        dwell_Slider.maxValue = 1.5f;
        dwell_Slider.value = 0f;

        AddList();
    }

    public void AddList()
    {
        RaycastofUI raycast = FindObjectOfType<RaycastofUI>();
        raycast.Add_SliderButtonList(this);
    }

    public void OnMouce()
    {
        Add_SliderValue();
    }

    private void Add_SliderValue()
    {
        // A locked button does not fill.
        if (!this_Button.interactable) return;

        dwell_Slider.value += Time.deltaTime;

        // Slider clamps value to maxValue, so the sum lands exactly on 1.5 and the equality check
        // is met; it is reset before the click so one full dwell clicks once.
        if (dwell_Slider.value == dwell_Slider.maxValue)
        {
            dwell_Slider.value = 0f;
            this_Button.onClick.Invoke();
        }
    }

    public void OutMouce()
    {
        // Leaving resets progress, so the dwell has to be continuous.
        dwell_Slider.value = 0f;
    }
}
