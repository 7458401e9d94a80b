/*
 * Turns hovering into a click. While the pointer rests on an interactable button, unscaled time
 * fills the slider. After enter seconds (3) the button's onClick fires and the timer resets.
 * Leaving the button, disabling it, or entering while it isn't interactable clears the progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class DwellButton : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler,
    UnityEngine.EventSystems.IPointerExitHandler
{
    public const float startTime = 0.2f;
    public const float maxTime = 1.0f;
    public const float enter = 3f;

    float time;
    bool on;

    [SerializeField]
    Slider slider;
    Button btn;

    void Start()
    {
        time = 0;
        slider.value = 0;
        slider.maxValue = enter;
        on = false;
        btn = GetComponent<Button>();

    }
    void Update()
    {
        if (on)
        {
            // Uses unscaledDeltaTime, so the fill still advances while Time.timeScale is 0, as in
            // a paused menu.
            time += Time.unscaledDeltaTime;
            slider.value = time;
          
            if (time >= enter)
            {
                // The reset happens before Invoke, so each full dwell fires onClick once. To fire
                // again, the pointer must stay for another 3 s.
                Initialize();
                GetComponent<Button>().onClick.Invoke();
             
            }
        }
        else
        {
            // While the pointer is away, this resets the timer and slider every frame.
            Initialize();

        }
    }

    void Initialize()
    {
        time = 0;
        slider.value = 0;
        slider.maxValue = enter;
        on = false;

    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {

        // The interactable state is read only on entry. A button that becomes interactable later
        // needs the pointer to leave and enter again.
        if (btn.interactable)
        {
            on = true;
        }
        else
        {
            on = false;
        }

    }


    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        on = false;
        time = 0;
        slider.value = time;
    }

    public void OnDisable()
    {
        on = false;
        time = 0;
        slider.value = time;
    }

}
