/*
 * Controls the title screen: switching between the title and room-selection canvases, enabling the
 * room and join-type buttons, and marking which join type is chosen. Start disables all those
 * buttons and shows the title canvas until a Photon connection enables them. JoinTypeUI, at the
 * bottom, shows or hides one join type's check icon and colour line together.
 */
using Photon.Pun;
using Photon.Realtime;

using ThrowingBall;

using UnityEngine;
using UnityEngine.UI;

public class TitleUIController : MonoBehaviour
{
    [SerializeField] private Canvas Title_Canvas;
    [SerializeField] private Canvas RoomSelect_Canvas;
    [SerializeField] private RoomSelectButton[] roomSelectButtons;

    [SerializeField] private Image CheckIcon_Player;
    [SerializeField] private Image CheckIcon_Whatcher;
    [SerializeField] private Image background_Player;
    [SerializeField] private Image background_Whatcher;

    private JoinTypeUI playerType;
    private JoinTypeUI watcherType;
    
    [SerializeField] private Button[] buttons_JoinType;

    private void Start()
    {
        SetState_RoomSelectButton(false);
        SetState_JoinTypeButton(false);

        Set_TitleCanvas();

        // Created in Start, so Set_JoinType depends on Start having run first.
        playerType = new JoinTypeUI(CheckIcon_Player, background_Player);
        watcherType = new JoinTypeUI(CheckIcon_Whatcher, background_Whatcher);
    }

    public void Set_TitleCanvas()
    {
        Title_Canvas.enabled = true;
        RoomSelect_Canvas.enabled = false;
    }

    public void Set_RoomSelectCanvas()
    {
        Title_Canvas.enabled = false;
        RoomSelect_Canvas.enabled = true;
    }

    public void SetState_RoomSelectButton(bool is_active)
    {
        foreach(RoomSelectButton button in roomSelectButtons)
        {
            // The setter on each button calls UpdateState, so connecting or disconnecting
            // refreshes interactability at once.
            button.Is_ConnectedPhoton = is_active;
        }
    }

    public void SetState_JoinTypeButton(bool is_active)
    {
        foreach(Button button  in buttons_JoinType)
        {
            button.interactable = is_active;
        }
    }


    public void Set_JoinType(JoinType joinType)
    {
        // JoinType values other than these two leave both markers unchanged.
        switch(joinType)
        {
            case JoinType.Player:
                playerType.SetAcive(true);
                watcherType.SetAcive(false);
                break;
            case JoinType.Watcher:
                playerType.SetAcive(false);
                watcherType.SetAcive(true);
                break;
        }
    }

    /// <summary>
    /// Each button reads the current join type inside UpdateState, so this re-applies the press
    /// rules for the current join type.
    /// </summary>
    public void Update_RoomSelectButtons()
    {
        foreach(RoomSelectButton button  in roomSelectButtons)
        {
            button.UpdateState();
        }
    }
}

/// <summary>
/// Pairs a check icon with a colour line so a join type's selection marker is toggled as one unit.
/// </summary>
public class JoinTypeUI
{
    private Image CheckIcon;
    private Image ColorLine;
    public JoinTypeUI(Image check_image, Image color_line)
    {
        this.CheckIcon = check_image;
        this.ColorLine = color_line;
    }

    public void SetAcive(bool is_active)
    {
        CheckIcon.enabled = is_active;
        ColorLine.enabled = is_active;
    }
}
