/*
 * Keeps the title screen's room buttons in step with the lobby's room list. On each
 * OnRoomListUpdate it reads every listed room's join count from the "JoinPlayerCount" room
 * property and writes "name\ncount / max" onto the matching button text. It also keeps two lists,
 * rooms at capacity and rooms with anyone in them. Then it asks JoinRoomManager, WatchRoom and
 * TitleUI to refresh their buttons, and those read the lists back through the public lookups.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class InRoomPlayerCounter:MonoBehaviourPunCallbacks
{
  private TitleUI titleUI;
  
  private JoinRoomManager joinRoomManager;

  private WatchRoom watchRoom;

  /// <summary>
  /// Rooms whose join count equals their capacity; Get_MaxRoomContain looks rooms up here by name.
  /// </summary>
  private List<RoomInfo> MaxCountRoomList = new List<RoomInfo>();

  /// <summary>
  /// Rooms with at least one joined player; TitleUI and WatchRoom read this to colour buttons and
  /// enable watching.
  /// </summary>
  private List<RoomInfo> playerInRoomList = new List<RoomInfo>();

  //Join人数を表すカスタムプロパティ
  const string JoinPlayerCount_Key = "JoinPlayerCount";

  //---------------------------------------------------------------------------------------------------

  private void Start()
  {
    titleUI = FindObjectOfType<TitleUI>();
    joinRoomManager = FindObjectOfType<JoinRoomManager>();
    watchRoom = FindObjectOfType<WatchRoom>();
  }

  //指定した部屋が満室かどうか返す
  public bool Get_MaxRoomContain(string room_name)
  {
    // Linear match on Name, so a room is found even if the stored RoomInfo is an older snapshot.
    foreach (RoomInfo wait_Room in MaxCountRoomList)
    {
      //部屋が存在したら
      if(wait_Room.Name==room_name)
      {
        return true;
      }
    }

    return false;
  }

  //指定した部屋に誰かいるか返す
  public bool Get_PlayerInRoomListContai(string room_name)
  {
    foreach (RoomInfo wait_Room in playerInRoomList)
    {
      //部屋が存在したら
      if (wait_Room.Name == room_name)
      {
        return true;
      }
    }

    return false;
  }

  public List<RoomInfo> PlayerInRoomList{ get { return playerInRoomList; } }

  //---------------------------------------------------------------------------------------------------

  //部屋更新時に呼ばれる
  public override void OnRoomListUpdate(List<RoomInfo> roomList)
  {
    // Both lists persist between callbacks; a room's entries change only when that room appears in
    // roomList.
    foreach(RoomInfo room in roomList)
    {
      int count = Get_JoinCount(room);

      foreach(TextMeshProUGUI room_Button in titleUI.roomButtonText)
      {
        // Substring match on the button object's name, so every button whose name contains the
        // room name gets the text.
        if(room_Button.name.Contains(room.Name))
        {
          // Capacity below is still looked up with the real room name; only the label changes.
          string Room_Number = room.Name;
          //Room7～9はRoom1～3として表示する
          switch (room.Name) 
          {
           case "Room7":
             Room_Number = "Room1";
             break;
           case "Room8":
             Room_Number = "Room2";
             break;
           case "Room9":
             Room_Number = "Room3";
             break;
          }

          // Example: Room8 with 4 joined shows "Room2\n4 / 10".
          room_Button.text = Room_Number + "\n" + count.ToString()+" / "+ Get_MaxMemberCount(room.Name).ToString();
        }
      }

      //満室かどうか
      bool is_Max=(count==Get_MaxMemberCount(room.Name));

      //満室リスト
      if(is_Max&&!MaxCountRoomList.Contains(room))
      {
        // Added once per room; the Contains check keeps duplicates out across repeated updates.
        MaxCountRoomList.Add(room);
      }
      else if(!is_Max && MaxCountRoomList.Contains(room))
      {
        MaxCountRoomList.Remove(room);
      }

      //誰かいるか
      bool isPlayerIn=(count>0);

      if(isPlayerIn&&!playerInRoomList.Contains(room))
      {
        playerInRoomList.Add(room);
      }
      else if(!isPlayerIn && playerInRoomList.Contains(room))
      {
        playerInRoomList.Remove(room);
      }
    }

    Debug.Log("リスト");
    foreach(RoomInfo play in playerInRoomList)
    {
      Debug.Log(play.Name);
    }

    //UI更新処理
    joinRoomManager.ButtonStateUpdate();
    // These refreshes run after both lists are rebuilt, since each of them reads the lists.
    watchRoom.ButtonStateUpdate();
    titleUI.RoomSelectButton_State_Update();
  }

  //指定した部屋名を受け取り最大人数を返す
  private int Get_MaxMemberCount(string room_name)
  {
    // A name outside Room1–Room9 keeps 0, so such a room with no joins counts as full.
    int member = 0;

    switch (room_name)
    {
      //フットレース
      case "Room1":
      case "Room2":
      case "Room3":
        member = 2;
        break;

      //綱引き３v３
      case "Room4":
      case "Room5":
      case "Room6":
        member =6;
        break;

      //綱引き５v５
      case "Room7":
      case "Room8":
      case "Room9":
        member = 10;
        break;
    }

    return member;
  }

  //受け取ったRoomInfoからjoin人数を返す
  public int Get_JoinCount(RoomInfo roomInfo)
  {
    int count;

    object join_Playcount_Value = roomInfo.CustomProperties[JoinPlayerCount_Key];

    // Any value that is not a boxed int, null included, yields a count of 0.
    if (join_Playcount_Value is int)
    {
      count = (int)join_Playcount_Value;
    }
    else
    {
      return 0;
    }

    return count;
  }
}
