/*
 * Keeps the room selection buttons and a cached room list in step with Photon's lobby room-list
 * updates. For each changed room, the button with the same name gets its player count from the
 * room's custom property, a full flag when that count is six, and the in-game flag. The cache is
 * then merged and the player property UI refreshed from it. Joining a lobby empties the cache;
 * leaving one also resets every button's count to zero.
 */
using System.Collections.Generic;

using Photon.Pun;
using Photon.Realtime;

using UnityEngine;

using ThrowingBall;

public class MatchmakingView : MonoBehaviourPunCallbacks
{
    private RoomList roomList = new RoomList();
    public RoomList RoomList => roomList;

    [SerializeField] private RoomSelectButton[] selectButtons;
    public const int maxPlayerCount = 6;

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        foreach(RoomInfo room in roomList)
        {
            foreach (RoomSelectButton button in selectButtons)
            {
                if (button.RoomName != room.Name) continue;

                int playercount = room.Get_PlayerCount();

                button.SetPlayerCount(playercount);
                // Only an exact count of 6 marks a room full; this setter does not refresh the
                // button, but the Is_InGameRoom setter below does.
                button.Is_MaxPlayerCount = (maxPlayerCount == playercount);

                bool ingamestate = room.Get_InPlayGame();
                button.Is_InGameRoom = ingamestate;
            }
        }
        this.roomList.Update(roomList);

        //ボタンの色等を変更する
        PlayerPropatyUIController playerPropaty = GameObject.FindObjectOfType<PlayerPropatyUIController>();
        playerPropaty.StateUpdate(this.roomList);
    }

    public override void OnJoinedLobby()
    {
        roomList.Clear();
    }

    public override void OnLeftLobby()
    {
        roomList.Clear();
        foreach (RoomSelectButton button in selectButtons)
        {
            button.SetPlayerCount(0);
        }
    }
}
