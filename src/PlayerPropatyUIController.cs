using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ThrowingBall;

/// <summary>
/// The join panel for the room chosen on the room-select screen: its name, player count and state,
/// and a Join button locked as the room buttons are.
/// </summary>
public class PlayerPropatyUIController : MonoBehaviour
{
    [SerializeField] private Canvas panelCanvas;
    [SerializeField] private TextMeshProUGUI text_RoomName;
    [SerializeField] private TextMeshProUGUI text_RoomState;
    [SerializeField] private Button button_Join;

    /// <summary>
    /// Opens the panel for PhotonSystemManager.Enter_Plan_Room, which RoomSelectButton sets first.
    /// </summary>
    public void Open()
    {
        panelCanvas.enabled = true;
        StateUpdate(FindObjectOfType<MatchmakingView>().RoomList);
    }

    public void StateUpdate(RoomList roomList)
    {
        // No room has been chosen while the panel is closed.
        if (!panelCanvas.enabled) return;

        string roomName = FindObjectOfType<PhotonSystemManager>().Enter_Plan_Room;
        text_RoomName.text = roomName;

        // A room not in the list yet is new and empty.
        RoomInfo room;
        int playercount = 0;
        bool ingamestate = false;
        if (roomList.TryGetRoomInfo(roomName, out room))
        {
            playercount = room.Get_PlayerCount();
            ingamestate = room.Get_InPlayGame();
        }
        text_RoomState.text = playercount.ToString() + " / " + MatchmakingView.maxPlayerCount.ToString() + (ingamestate ? " 試合中" : "");

        // Players are kept out of running or full rooms; watchers can still join either.
        bool is_Player = FindObjectOfType<JoinTypeSetter>().This_JoinType == JoinType.Player;
        button_Join.interactable = !(is_Player && (ingamestate || playercount == MatchmakingView.maxPlayerCount));
    }

    public void Join()
    {
        FindObjectOfType<PhotonSystemManager>().Join_GameRoom();
        Close();
    }

    public void Close()
    {
        panelCanvas.enabled = false;
    }
}
