/*
 * Keeps a list of lobby rooms whose InPlay property is true, so the join button can be disabled
 * for them. After each room-list update it adds or removes rooms, then asks JoinRoomManager to
 * refresh its button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

//進行中のルームを記録し、入れないようにする
public class InPlayRoomManager : MonoBehaviourPunCallbacks
{
    private JoinRoomManager joinRoom;

    private const string InPlay_Key = "InPlay";

    //進行中のルームが格納してある場所
    private List<RoomInfo> InPlayRoomList = new List<RoomInfo>();

    //ルーム検索
    public bool Get_CheckContain(string roomname)
    {
        // Matches by room name, so any entry with the same name counts.
        foreach (RoomInfo roomInfo in InPlayRoomList)
        {
            Debug.Log(roomInfo.Name);

            if (roomInfo.Name == roomname)
            {
                return true;
            }
        }


        return false;
    }

    private void Start()
    {
        joinRoom = FindObjectOfType<JoinRoomManager>();
    }

    //ルーム一覧が更新されると動く
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        //進行中のルームを記録する
        foreach (RoomInfo roomInfo in roomList)
        {
            bool result = Get_Is_InPlayRoom(roomInfo);

            //進行状態だった場合
            if (result && InPlayRoomList.Contains(roomInfo) == false)
            {
                InPlayRoomList.Add(roomInfo);
                continue;
            }

            //進行状態ではない場合
            if (!result && InPlayRoomList.Contains(roomInfo))
            {
                InPlayRoomList.Remove(roomInfo);
                continue;
            }
        }

        joinRoom.ButtonStateUpdate();
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        Debug.Log("更新" + targetPlayer);
    }

    //進行状態のルームかどうか調べる
    private bool Get_Is_InPlayRoom(RoomInfo roomInfo)
    {
        // A room without a bool InPlay property is treated as not in play.
        if (roomInfo.CustomProperties[InPlay_Key] is bool result)
        {
            return result;
        }

        return false;
        
    }
}
