/*
 * Wraps Photon connect, disconnect, room join and leave calls. Rooms are joined or created with
 * the player-count and in-game keys listed as lobby-visible properties, which lets MatchmakingView
 * read them from lobby room lists. The parameterless join uses the room name held in
 * Enter_Plan_Room, which RoomSelectButton.ButtonEvent sets.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using ThrowingBall;

public class PhotonSystemManager : MonoBehaviourPunCallbacks
{
    public string Enter_Plan_Room { get; set; }

    public void ConnectPhoton()
    {
        PhotonNetwork.ConnectUsingSettings();
        // TitleApplicationService.OnConnectedToMaster also calls JoinLobby once the master
        // connection is established.
        PhotonNetwork.JoinLobby();
    }

    public void DisConnectPhoton()
    {
        PhotonNetwork.LeaveLobby();
        PhotonNetwork.Disconnect();
    }

    public void Join_GameRoom(string room_name)
    {
        RoomOptions options = new RoomOptions();
        options.CustomRoomPropertiesForLobby = new string[] { 
            PlayerCountRoomPropatyExtensions.KEY , //保存したいプロパティのキーを入力1つ目
            InGamePropatiesExtensions.KEY//2つ目
        };

        PhotonNetwork.JoinOrCreateRoom(room_name, options, TypedLobby.Default);
    }

    public void Join_GameRoom()
    {
        RoomOptions options = new RoomOptions();
        options.CustomRoomPropertiesForLobby = new string[] {
            PlayerCountRoomPropatyExtensions.KEY , //保存したいプロパティのキーを入力1つ目
            InGamePropatiesExtensions.KEY//2つ目
        };

        // Reads Enter_Plan_Room from whichever PhotonSystemManager FindObjectOfType returns.
        PhotonNetwork.JoinOrCreateRoom(
            FindObjectOfType<PhotonSystemManager>().Enter_Plan_Room,
            options,
            TypedLobby.Default
        );
    }

    public override void OnJoinedRoom()
    {
        Debug.Log(PhotonNetwork.CurrentRoom.Name);
    }

    public void Leave_GameRoom()
    {
        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.Disconnect();
    }

    public void SetNickName(string name)
    {
        PhotonNetwork.NickName = name;
    }
}
