/*
 * Shows one shared dialog canvas as either an OK form or a Yes/No form, filling the message and
 * button captions from an OKDialog or YesNoDialog. A YesNoDialog writes its captions onto the
 * buttons and strips their click listeners when it is constructed, so callers attach new listeners
 * afterward. YesButton and NoButton expose the canvas buttons for that purpose. CloseCanvas hides
 * the canvas and both panels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Photon.Pun;

public class DialogCanvasController : MonoBehaviour
{
    [SerializeField]
    Canvas dialogCanvas;
    [SerializeField]
    TextMeshProUGUI text_OKDialogMessage;
    [SerializeField]

    TextMeshProUGUI text_YesNoDialogMessage;

    [SerializeField]
    Button yes_Button;
    [SerializeField]
    Button no_Button;
    
    [SerializeField]
    GameObject Dialog_OK;
    [SerializeField]
    GameObject Dialog_YESNO;

    void Start()
    {
        dialogCanvas.enabled = false;
    }

    public void Set_Dialog(OKDialog dialog) {
        dialogCanvas.enabled = true;
        Dialog_OK.SetActive(true);
        text_OKDialogMessage.text = dialog.DisplayMessage;
    }

    public void Set_Dialog(YesNoDialog yes_no_Dialog) {
        dialogCanvas.enabled = true;
        Dialog_YESNO.SetActive(true);
        text_YesNoDialogMessage.text = yes_no_Dialog.DisplayMessage;
        // These captions are read back from the buttons that the YesNoDialog wrote to. When those
        // are the same buttons as yes_Button and no_Button, this reassigns the same text.
        yes_Button.GetComponentInChildren<TextMeshProUGUI>().text = yes_no_Dialog.Text_YesButton;
        no_Button.GetComponentInChildren<TextMeshProUGUI>().text = yes_no_Dialog.Text_NoButton;
    }

    /// <summary>
    /// Set_Dialog only activates its own panel, so without this step a later call could leave both
    /// panels visible.
    /// </summary>
    public void CloseCanvas() {
        dialogCanvas.enabled = false;
        Dialog_OK.SetActive(false);
        Dialog_YESNO.SetActive(false);
    }

    public Button YesButton { get { return yes_Button; } }
    public Button NoButton { get { return no_Button; } }
}

public class OKDialog
{
    string displayMessage;

    public OKDialog(string message) {
        displayMessage = message;
    }

    public string DisplayMessage { get { return displayMessage; } }
}

public class YesNoDialog
{
    string displayMessage;
    Button button_Yes;
    Button button_No;

    public YesNoDialog(string display_message, Button button_yes, Button button_no, string text_yesbutton, string text_nobutton) {
        displayMessage = display_message;
        button_Yes = button_yes;
        button_No = button_no;
        
        button_Yes.GetComponentInChildren<TextMeshProUGUI>().text = text_yesbutton;
        button_No.GetComponentInChildren<TextMeshProUGUI>().text = text_nobutton;

        button_Yes.onClick.RemoveAllListeners();
        button_No.onClick.RemoveAllListeners();
    }

    public string DisplayMessage { get { return displayMessage; } }

    public Button YesButton { get { return button_Yes; } }
    public Button NoButton { get { return button_No; } }

    public string Text_YesButton { get { return button_Yes.GetComponentInChildren<TextMeshProUGUI>().text; } }
    public string Text_NoButton { get { return button_No.GetComponentInChildren <TextMeshProUGUI>().text; } }
}
