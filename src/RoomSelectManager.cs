/*
 * Drives the room-selection screen. A room button stores the chosen name and refreshes the join
 * and watch buttons; the join or watch button then tags the local player as Player or Watcher and
 * joins or creates that room on Photon. On joining, the number of players tagged Player is written
 * to the room's JoinPlayerCount, the matching scene is loaded, and Photon's message queue is
 * paused. The sceneLoaded handler registered in Start resumes the queue once the new scene has
 * loaded.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomSelectManager : MonoBehaviourPunCallbacks
{
    private string RoomName;

    private JoinRoomManager joinRoomManager;
    private WatchRoom watchRoom;

    private const string JoinPlayerCount_Key = "JoinPlayerCount";
    private const string InPlay_Key = "InPlay";
    private const string Is_Setup_Key = "IsSetupOK";
    private const string PlayerPropaty = "Player_Propaty";

    private string[] RaceGameRoom = {"Room1","Room2","Room3","Room4", "Room5",
        "Room6"
    };

    private const string RaceSceneName = "Game";
    private const string TugOfWarSceneName = "Tug_of_War";
    private const string Key_Team = "Team";

    public string GetRoomName() => RoomName;

    private void Start()
    {
        // Subscribed once; the handler resumes Photon messages after the next scene load, the one
        // that leaves this scene, and removes itself there.
        SceneManager.sceneLoaded += OnLoadedScene;
        joinRoomManager=FindObjectOfType<JoinRoomManager>();
        watchRoom=FindObjectOfType<WatchRoom>();
    }

    public override void OnConnectedToMaster()
    {
        // Takes the nickname from PlayerNameManager each time the master server is reached, before
        // joining the lobby.
        PhotonNetwork.NickName=PlayerNameManager.playerName;

        PhotonNetwork.JoinLobby();

    }

    public void Select_RoomButton(string room_name)
    {
        // Only stores the name; nothing joins until Select_JoinButton or Select_WatchButton runs,
        // and both read RoomName.
        RoomName = room_name;

        joinRoomManager.ButtonStateUpdate();
        watchRoom.ButtonStateUpdate();
    }

    public void Select_JoinButton()
    {
        ExitGames.Client.Photon.Hashtable myPropaty = new ExitGames.Client.Photon.Hashtable();
        myPropaty[PlayerPropaty] = "Player";
        myPropaty[Is_Setup_Key] = false;
        // Team is reset only for players. Select_WatchButton leaves any existing Team value in
        // place, because SetCustomProperties merges keys.
        myPropaty[Key_Team] = "";


        PhotonNetwork.LocalPlayer.SetCustomProperties(myPropaty);
        // Keeps TitleUI's static flag in step with the Photon role: true for Player, false for
        // Watcher.
        TitleUI.playerFlag = true;

        JoinRoom();
        
    }
    public void Select_WatchButton()
    {
        ExitGames.Client.Photon.Hashtable myPropaty = new ExitGames.Client.Photon.Hashtable();
        myPropaty[PlayerPropaty] = "Watcher";
        myPropaty[Is_Setup_Key] = false;

        PhotonNetwork.LocalPlayer.SetCustomProperties(myPropaty);
        TitleUI.playerFlag = false;

        JoinRoom();

    }

    //ルームに参加
    private void JoinRoom()
    {
        Hashtable roomPropaty = new Hashtable
        {
            {JoinPlayerCount_Key,0},
            {InPlay_Key,false},
        };
        // Room1–Room6 also get default step-count and time-limit properties; like the counts
        // above, these apply only when this call creates the room.
        if (RaceGameRoom.Contains(RoomName))
        {
            roomPropaty.Add(RoomPropaty_StepsToGoal.PropatyKey, RoomPropaty_StepsToGoal.Default_StepCount);
            roomPropaty.Add(RoomPropaty_LimitTime.PropatyKey, RoomPropaty_LimitTime.Default_LimitTime);
        }



        // Every room is capped at 20 here, and the lobby exposes only JoinPlayerCount and InPlay.
        PhotonNetwork.JoinOrCreateRoom(RoomName, new RoomOptions() //自分の入ったルーム
        {
            MaxPlayers = 20,
            CustomRoomProperties = roomPropaty,
            CustomRoomPropertiesForLobby = new string[] { JoinPlayerCount_Key, InPlay_Key }
        }, TypedLobby.Default);
    }
    public override void OnJoinedRoom()
    {
        Hashtable roomPropaty = new Hashtable();
        // Counts only players tagged Player, so watchers do not raise the number that other
        // clients see in the lobby.
        roomPropaty[JoinPlayerCount_Key] = Get_JoinPlayerCount();  //カスタムプロパティに参加人数を代入

        PhotonNetwork.CurrentRoom.SetCustomProperties(roomPropaty);
        MoveScene(PhotonNetwork.CurrentRoom.Name);
        // LoadScene completes on a later frame, so the queue is already paused when the new scene
        // starts, and events received in the meantime wait until OnLoadedScene resumes it.
        PhotonNetwork.IsMessageQueueRunning = false;
    }

    //--------------ここから下はPhoton自動送信操作-----------
    private void OnLoadedScene(Scene i_scene, LoadSceneMode i_mode)
    {
        PhotonNetwork.IsMessageQueueRunning = true;
        // Runs for the first scene load after Start and then unsubscribes, so only that one load
        // resumes the queue.
        SceneManager.sceneLoaded -= OnLoadedScene;
    }
    //---------------------------------

    //Scene移動
    public void MoveScene(string room_name)
    {
        // Names outside Room1–Room9 load no scene, but OnJoinedRoom still pauses the queue
        // afterward.
        switch (room_name)
        {
            case "Room1":
            case "Room2":
            case "Room3":
            case "Room4":
            case "Room5":
            case "Room6":
                SceneManager.LoadScene(RaceSceneName);
                break;
            case "Room7":
            case "Room8":
            case "Room9":
                SceneManager.LoadScene(TugOfWarSceneName);
                break;
        }
    }


    //---------------------ユーティリティ------------

    //ルームの参加数取得用
    public int Get_JoinPlayerCount()
    {
        Player[] players = PhotonNetwork.PlayerList;    
        int joinedPlayer = 0;
        foreach (Player player in players)
        {
            string str = Get_PlayerPropaty(player);
            if (str == "Player")
            {
                joinedPlayer++;
            }
        }
        return joinedPlayer;
    }

    /// <summary>
    /// Returns the Player_Propaty value, or an empty string when it is missing or not a string.
    /// </summary>
    public string Get_PlayerPropaty(Player player)
    {
        if (player.CustomProperties.TryGetValue(PlayerPropaty, out var o) && o is string s)
        {
            return s;
        }
        else
        {
            // Hashtableが存在しない場合の処理
            return "";  // 仮の値
        }
    }


}
