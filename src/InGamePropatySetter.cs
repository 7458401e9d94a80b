/*
 * Moves the room from setup into play through Photon custom properties. Each client sets its own
 * IsSetupOK player flag. The room's InPlay flag turns true once the number of ready players
 * reaches the number of members with the "Player" role. Every client that receives InPlay as true,
 * and still shows its GameStartUI, presses that UI's start button. Set_NoGame puts InPlay back to
 * false.
 */
using System;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

// ゲームの状態変更
public class InGamePropatySetter : MonoBehaviourPunCallbacks
{
    private JoinPlayerDate joinPlayerDate;

    private GameStartUI gameStartUI;

    private const string InPlay_Key = "InPlay";

    private const string IsSetupOK_Key = "IsSetupOK";


    //準備が完了している人数を調べる
    private int Get_SetupOKPlayerCount()
    {
        Player[] playerList = joinPlayerDate.Get_JoinPlayerList();
        int setupOK_playerConuter = 0;

        foreach (Player player in playerList)
        {
            if (Get_IsSetupOK(player))
            {
                setupOK_playerConuter++;
            }
        }

        return setupOK_playerConuter;
    }

    //準備が完了しているか調べる
    public bool Get_IsSetupOK(Player player)
    {
        // A missing or non-bool value counts as not ready.
        if (player.CustomProperties[IsSetupOK_Key] is bool result)
        {
            return result;
        }

        return false;
    }

    public void SetupOK()
    {
        Hashtable customProp = new Hashtable();

        customProp[IsSetupOK_Key] = true;


        PhotonNetwork.LocalPlayer.SetCustomProperties(customProp);
    }


    //インゲームに設定する
    private void Set_InGame()
    {
        Hashtable hashtable = new Hashtable();

        hashtable[InPlay_Key] = true;

        PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);
    }

    public void Set_NoGame()
    {
        Hashtable hashtable = new Hashtable();

        hashtable[InPlay_Key] = false;

        PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);
    }

    public bool Get_IsInGame()
    {
        if (PhotonNetwork.CurrentRoom.CustomProperties[InPlay_Key] is bool result)
        {
            return result;
        }

        return false;
    }

    // Start is called before the first frame update
    void Start()
    {
        joinPlayerDate = FindObjectOfType<JoinPlayerDate>();

        gameStartUI = FindObjectOfType<GameStartUI>();
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {

        // Each client reacts only to changes of its own properties, so the readiness check runs on
        // whichever client's flag changed. The last player to become ready is the one whose check
        // sets InPlay.
        if (targetPlayer != PhotonNetwork.LocalPlayer)
        {
            return;
        }

        foreach (object key in changedProps.Keys)
        {
            if (key is string result && result.Equals(IsSetupOK_Key))
            {

                Debug.Log(targetPlayer.NickName);
                int join_playerCount = joinPlayerDate.Get_JoinPlayerCount();
                int setUp_count = Get_SetupOKPlayerCount();

                // "<=" also covers more ready players than counted members, e.g. 2 members with 2
                // or 3 ready players both start the game.
                if (join_playerCount <= setUp_count)
                {
                    Set_InGame();
                }
            }
        }
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        foreach (object key in propertiesThatChanged.Keys)
        {
            if (key is string result)
            {
                if (result.Equals(InPlay_Key))
                {
                    // The value is cast to bool directly; a false value does nothing here.
                    if ((bool) propertiesThatChanged[key])
                    {
                        // The start button is pressed only while the start UI object is still
                        // active.
                        if (gameStartUI.gameObject.activeSelf)
                        {
                            gameStartUI.StartButton();
                        }
                    }
                }
            }
        }
    }
}
