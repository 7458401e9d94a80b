/*
 * Counts and lists room members whose Player_Propaty custom property is exactly "Player". Each
 * call reads PhotonNetwork.PlayerList again instead of caching it. Get_Number gives a member's
 * zero-based position within that filtered list.
 */
using System.Collections.Generic;
using NAudio.CoreAudioApi;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class JoinPlayerDate : MonoBehaviourPunCallbacks
{
    private const string player_Propaty = "Player_Propaty";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Get_JoinPlayerCount();
    }

    /// <summary>
    /// ルームに参加しているすべてのプレイヤーを取得
    /// </summary>
    public Player[] Get_JoinPlayerList()
    {
        List<Player> playerList = new List<Player>();

        // The order of the result follows PhotonNetwork.PlayerList, and Get_Number depends on that
        // order.
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if (GetPlayerPropaty(player) == "Player")
            {
                playerList.Add(player);
            }
        }

        return playerList.ToArray();
    }

    public int Get_JoinPlayerCount()
    {
        int count = 0;

        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if (GetPlayerPropaty(player) == "Player")
            {
                count++;
            }
        }

        return count;
    }

    private string GetPlayerPropaty(Player player)
    {
        // A missing or non-string property reads as "", so such a player is never counted.
        string value = player.CustomProperties[player_Propaty] as string;

        if (value == null)
        {
            return "";
        }

        return value;
    }

    /// <summary>
    /// E.g. with members A and C marked "Player" and B marked otherwise, C gets 1; a player not in
    /// the list gets -1.
    /// </summary>
    public int Get_Number(Player player)
    {
        Player[] playerList = Get_JoinPlayerList();

        for (int i = 0; i < playerList.Length; i++)
        {
            if (playerList[i] == player)
            {
                return i;
            }
        }

        return -1;
    }
}
