using System.Collections.Generic;
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class SetupPlayer : MonoBehaviour
{
    private const string IsSetupOK_Key = "IsSetupOK";

    /// <summary>
    /// Recounted on every read by scanning all room players.
    /// </summary>
    public int OKPlayer_Number { get => Get_OK_Player_Array().Length; }

    /// <summary>
    /// セットアップ済みのプレイヤーを取得
    /// </summary>
    public Player[] Get_OK_Player_Array()
    {
        // Keeps PhotonNetwork.PlayerList order, filtered to players with "IsSetupOK" true.
        List<Player> ready_player_list = new List<Player>();
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if (Get_IsSetupOK(player))
            {
                ready_player_list.Add(player);
            }
        }

        return ready_player_list.ToArray();
    }

    /// <summary>
    /// プレイヤーがセットアップ済みかどうかを取得する
    /// </summary>
    private bool Get_IsSetupOK(Player player)
    {
        bool isReady;
        object o = player.CustomProperties[IsSetupOK_Key];
        // Missing or non-bool values count as not set up.
        if (o is bool)
        {
            isReady = (bool)o;
        }
        else
        {
            return false;
        }

        return isReady;
    }
}
