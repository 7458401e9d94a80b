/*
 * Makes hovering act as a press for the race. Entering the pointer dims the image and calls the
 * linked RunApplicationService's ButtonAction, and leaving restores white. RunApplication must be
 * assigned before the first hover.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RunnerPushButton
: MonoBehaviour,
IPushButton,
IPointerExitHandler,
IPointerEnterHandler
{
    private readonly Color down_Color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
    private readonly Color up_Color = Color.white;
    private RunApplicationService runApplication;
    private Image button_Image;
    // Start is called before the first frame update
    private void Start()
    {
        button_Image = GetComponent<Image>();
    }

    public RunApplicationService RunApplication { set => runApplication = value; }

    public void Push()
    {
        runApplication.ButtonAction();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        button_Image.color = down_Color;
        Push();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        button_Image.color = up_Color;
    }
}
