/*
 * Drives one room button on the room selection screen. It shows the room name with "count / 6",
 * turns green when anyone is inside and white when the room is empty, and decides whether it can
 * be pressed. It is never pressable while Photon is disconnected, and for a player join type it is
 * not pressable while the room is in game or full. Pressing it stores the room name for
 * PhotonSystemManager and opens the player property UI.
 */
using TMPro;

using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using ThrowingBall;

public class RoomSelectButton : MonoBehaviourPunCallbacks
{
    [SerializeField] private string roomName;

    private Button selectButton;
    private TextMeshProUGUI buttonText;

    readonly Color joinColor = Color.green;
    readonly Color noJoinColor = Color.white;

    bool is_ConnectedPhoton;
    bool is_InPlayGame;
    bool is_MaxPlayer;

    public bool Is_ConnectedPhoton
    {
        set
        {
            is_ConnectedPhoton = value;
            UpdateState();
        }
    }

    public bool Is_InGameRoom
    {
        set
        {
            this.is_InPlayGame = value;
            UpdateState();
        }
    }

    /// <summary>
    /// Unlike the other two setters, this one does not call UpdateState, so the full flag takes
    /// effect at the next UpdateState call.
    /// </summary>
    public bool Is_MaxPlayerCount
    {
        set
        {
            this.is_MaxPlayer = value;
        }
    }

    public string RoomName => roomName;

    private void Start()
    {
        // Start must run before SetPlayerCount or UpdateState, since both use these references.
        selectButton = GetComponent<Button>();
        buttonText = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void ButtonEvent()
    {
        FindObjectOfType<PhotonSystemManager>().Enter_Plan_Room = roomName;
        FindObjectOfType<PlayerPropatyUIController>().Open();
    }

    public void SetPlayerCount(int player_count)
    {
        buttonText.text = roomName + "\n" + player_count.ToString() + " / " + MatchmakingView.maxPlayerCount.ToString();
        // A negative count leaves the colour unchanged.
        if (player_count > 0)
        {
            selectButton.GetComponent<Image>().color = joinColor;
        }
        else if (player_count == 0)
        {
            selectButton.GetComponent<Image>().color = noJoinColor;
        }
    }

    public void UpdateState()
    {
        if (!is_ConnectedPhoton)
        {
            // Also resets the label to zero players.
            SetPlayerCount(0);
            selectButton.interactable = false;
            return;
        }
        // A watcher join type skips both checks below, so watchers can enter rooms that are in
        // play or full.
        JoinTypeSetter type = FindObjectOfType<JoinTypeSetter>();

        if ((type.This_JoinType == JoinType.Player) && is_InPlayGame)
        {
            selectButton.interactable = false;
            return;
        }
        if((type.This_JoinType == JoinType.Player) &&  is_MaxPlayer)
        {
            selectButton.interactable = false;
            return;
        }

        selectButton.interactable = true;
    }
}
