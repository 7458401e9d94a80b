/*
 * Returns the players in the current room whose OK custom property is true, in PlayerList order.
 * Players who lack the property count as not OK.
 */
using System.Collections.Generic;
using  UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class OKPropatyManager : MonoBehaviour
{
    public Player[] Get_OKPlayers()
    {
        Player[] players = PhotonNetwork.PlayerList;
       
        List<Player> ok_playerlist = new List<Player>();

        foreach (Player player in players)
        {
            if (player.Get_IsOK())
            {
                ok_playerlist.Add(player);
            }
        }

        return ok_playerlist.ToArray();
    }
}
