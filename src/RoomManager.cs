/*
 * Connects to Photon, joins the lobby, and joins or creates one of nine named rooms, where the
 * name fixes both the player cap and the scene. Room1–3 hold 2 and Room4–6 hold 6, and both load
 * Game; Room7–9 hold 10 and load Tug_of_War. Before joining, the local player is marked Player or
 * Watcher, with an empty team and IsSetupOK set to false. After joining, the number of players
 * marked Player is written to the room's JoinPlayerCount, and isPlaying is set once the cap is
 * reached. Lobby room-list updates then recolor and relabel the title screen's room buttons from
 * that count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Photon.Pun; 
using Photon.Realtime;
using ExitGames.Client.Photon;
using TMPro;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomManager : MonoBehaviourPunCallbacks
{
    public bool is_ConnectPhoton { get; private set; }

    /// <summary>
    /// Static so the chosen name survives scene loads; it is written through Set_RoomName and read
    /// by Get_GameName and OnJoinedRoom.
    /// </summary>
    private static string roomName;    //保存時にゲームへ入る前にRoom名を存在させるために必要
    private const int maxPlayersinRoom = 20;

    private TitleUI titleUI;
    private GameUI gameUI;
    
    private readonly System.Collections.Hashtable playerHush = new System.Collections.Hashtable();
    private const string player_Propaty = "Player_Propaty";
    
    private const string RaceSceneName = "Game";
    private const string TugOfWarSceneName = "Tug_of_War";

    public static string Get_NowRoomName() => roomName;
    public static void Set_RoomName(string _roomname) => roomName = _roomname;
    /// <summary>
    /// Maps the stored room name to a game label; a null name or any name outside Room1–Room9
    /// yields an empty string.
    /// </summary>
    public static string Get_GameName()
    {
        string game_Name = "";
        switch (Get_NowRoomName())
        {
            case "Room1":
            case "Room2":
            case "Room3":
                game_Name = "2PRace";
                break;
            case "Room4":
            case "Room5":
            case "Room6":
                game_Name = "6PRace";
                break;
            case "Room7":
            case "Room8":
            case "Room9":
                game_Name = TugOfWarSceneName;
                break;
        }
        return game_Name;
    }


    private const string JoinPlayerCount_Key = "JoinPlayerCount";
    private const float App_Ver = 2f;

    private void Start()
    {
        // titleUI, used by OnRoomListUpdate, and gameUI, used by OnMasterClientSwitched, are only
        // looked up here, when the active scene at Start is Title or Game respectively.
        if (SceneManager.GetActiveScene().name == "Title")
        {
            Setup_Title();
        }
        
        if (SceneManager.GetActiveScene().name == RaceSceneName)
        {
            Setup_Game();
        }
    }
    // 各シーンで行う初期化処理--------------------
    private void Setup_Title()
    {
        titleUI = FindObjectOfType<TitleUI>();
    }

    private void Setup_Game() 
    { 
        gameUI = FindObjectOfType<GameUI>();
    }
    //----------------------------------------
    private void Update()
    {

    }

    public void PhotonConnect()
    {
        PhotonNetwork.ConnectUsingSettings();
        // The flag is set when the connect request is made, before Photon confirms it.
        // OnConnectedToMaster then joins the default lobby, which is what brings OnRoomListUpdate
        // calls.
        is_ConnectPhoton = true;
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby(); 
    }

    public void PhotonDisConnect()
    {
        PhotonNetwork.Disconnect();
        is_ConnectPhoton=false;
    }


    public void JoinRoom(string room_name)
    {
        ExitGames.Client.Photon.Hashtable myPropaty = new ExitGames.Client.Photon.Hashtable();

        if (TitleUI.playerFlag)
        {
            myPropaty[player_Propaty] = "Player";
        }
        else if (! TitleUI.playerFlag)
        {
            myPropaty[player_Propaty] = "Watcher";
        }
        else
        {
            Debug.LogError("PlayerFlagで例外、中身がない");
        }

        // Clears the team both in the Photon properties and in TitleUI's static copy, so a new
        // join starts with no team.
        myPropaty["Team"] = "";
        TitleUI.team = "";
        myPropaty["IsSetupOK"] = false;
        // LocalPlayerにCustomPropertyとしてハッシュをセットする
        PhotonNetwork.LocalPlayer.SetCustomProperties(myPropaty);

        Hashtable roomPropaty = new Hashtable
        {
            {"isPlaying",false},
            { JoinPlayerCount_Key,0}
        };


        // The room options take effect only when this call creates the room. The two lobby keys
        // are the only custom properties OnRoomListUpdate can read from RoomInfo.
        PhotonNetwork.JoinOrCreateRoom(room_name, new RoomOptions() //自分の入ったルーム
        {
            MaxPlayers = maxPlayersinRoom,
            CustomRoomProperties = roomPropaty,
            CustomRoomPropertiesForLobby = new string[] { "isPlaying", JoinPlayerCount_Key }
        }, TypedLobby.Default);
    }
    //ルームの作成の失敗
    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("ルームの作成に失敗しました: " + message);
    }
    //ルームに入る
    public override void OnJoinedRoom()
    {
        // Reads the static roomName, not CurrentRoom.Name, so the cap comes from the last
        // Set_RoomName value. For example, in Room4 with 3 Players, 3 < 6 keeps isPlaying false,
        // and the sixth Player sets it true; an unknown name gives a cap of 0, which makes
        // isPlaying true.
        int max_playerCount = Get_MaxMemberCount(roomName);

        List<Player> PlayerList = new List<Player>();
        // Watchers and players without the role property are left out, because GetPlayerPropaty
        // returns an empty string for the latter.
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if (GetPlayerPropaty(player) == "Player")
            {
                PlayerList.Add(player);
            }
        }
        int player_Num = PlayerList.Count;

        Hashtable roomPropaty = new Hashtable();
        roomPropaty[JoinPlayerCount_Key] = player_Num;  //カスタムプロパティに参加人数を代入

        if (player_Num < max_playerCount)
        {
            roomPropaty["isPlaying"] = false;
        }
        else
        {
            roomPropaty["isPlaying"] = true;
        }

        // Only the keys in this table change; the room's other custom properties keep their
        // values.
        PhotonNetwork.CurrentRoom.SetCustomProperties(roomPropaty);

        switch (PhotonNetwork.CurrentRoom.Name)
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
        // LoadScene finishes on a later frame, so this pause of Photon's message queue happens
        // before the new scene runs. The queue stays paused until other code sets
        // IsMessageQueueRunning back to true.
        Move_Scene(PhotonNetwork.CurrentRoom.Name);
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        //離脱をしている間にタイトルに戻れるようにしみる
        gameUI.Title();
    }

    /// <summary>
    /// Returns the player's Player_Propaty value when it is a string, and otherwise an empty
    /// string, which matches no role check.
    /// </summary>
    private string GetPlayerPropaty(Player player)
    {
        if (player.CustomProperties.TryGetValue(player_Propaty, out var o) && o is string s)
        {
            return s;
        }
        else
        {
            // Hashtableが存在しない場合の処理
            return "";  // 仮の値
        }
    }

    /// <summary>
    /// Player caps by room name, matching the " / 2", " / 6" and " / 10" labels in
    /// OnRoomListUpdate; names outside Room1–Room9 give 0.
    /// </summary>
    private int Get_MaxMemberCount(string room_name)
    {
        int count = 0;
        //部屋によっての人数

        switch (room_name)
        {
            case "Room1":
            case "Room2":
            case "Room3":
                count = 2;
                break;
            case "Room4":
            case "Room5":
            case "Room6":
                count = 6;
                break;
            case "Room7":
            case "Room8":
            case "Room9":
                count = 10;
                break;
        }
        return count;
    }

    private string Get_PlayerPropaty(Player player)
    {
        if (player.CustomProperties.TryGetValue(player_Propaty, out var o) && o is string s)
        {
            return s;
        }
        else
        {
            // Hashtableが存在しない場合の処理
            return "";  // 仮の値
        }
    }

    //Scene移動
    private void Move_Scene(string room_name)
    {
        PhotonNetwork.IsMessageQueueRunning = false;

    }

    // ルーム情報が更新された時
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // Photon passes only the rooms that changed, so buttons for rooms missing from this list
        // keep their last color and label.
        Debug.Log("OnRoomListUpdate");
        
        foreach(var roomInfo in roomList)
        {
            Debug.Log(roomInfo);
            int player_count = Get_JoinCount(roomInfo);

            //ボタンの色の変更
            foreach (GameObject gameObject in titleUI.joinRoomButtons)
            {
                // A button is matched when its GameObject name contains the room name; it turns
                // green for at least one counted player and light gray for none.
                if (gameObject.name.Contains(roomInfo.Name))//ボタンの名前に部屋の名前が含まれているときの処理
                {
                    if (player_count > 0)
                    {
                        gameObject.GetComponent<Image>().color = new Color(0, 1, 0);
                    }
                    else
                    {
                        gameObject.GetComponent<Image>().color = new Color(0.90588236f, 0.90588236f, 0.90588236f);
                    }
                }
            }

            //部屋のボタンのテキストにRoomのNameと現在人数を書き込む
            foreach (TextMeshProUGUI textmesh in titleUI.roomButtonText)
            {
                if (textmesh.name.Contains(roomInfo.Name))
                {
                    if (roomInfo.Name == "Room1" || roomInfo.Name == "Room2" || roomInfo.Name == "Room3")
                    {
                        textmesh.text = roomInfo.Name + "\n" + player_count.ToString() + " / 2";
                    }
                    else if (roomInfo.Name == "Room4" || roomInfo.Name == "Room5" || roomInfo.Name == "Room6")
                    {
                        textmesh.text = roomInfo.Name + "\n" + player_count.ToString() + " / 6";
                    }
                    else if (roomInfo.Name == "Room7" || roomInfo.Name == "Room8" || roomInfo.Name == "Room9")
                    {
                        // Tug-of-war rooms Room7–Room9 are shown as Room1–Room3, so Room8 with 4
                        // players displays "Room2" above "4 / 10".
                        switch (roomInfo.Name)
                        {
                            case "Room7":
                                textmesh.text = "Room1" + "\n" + player_count.ToString() + " / 10";
                                break;
                            case "Room8":
                                textmesh.text = "Room2" + "\n" + player_count.ToString() + " / 10";
                                break;
                            case "Room9":
                                textmesh.text = "Room3" + "\n" + player_count.ToString() + " / 10";
                                break;
                        }
                    }
                }
            }
        }
    }

    private int Get_JoinCount(RoomInfo roomInfo)
    {
        int player_Num;
        // Any value that is not an int counts as 0, so the room's button turns gray and shows 0.
        if (roomInfo.CustomProperties[JoinPlayerCount_Key] is int playerCount)
        {
            player_Num = playerCount;
        }
        else
        {
            // int以外の場合の処理
            return 0;
        }
        return player_Num;
    }
}
