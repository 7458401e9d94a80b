/*
 * Reacts to Photon connection events on the title screen. Once connected to the master server, it
 * joins the lobby, enables the room and join-type buttons, sets the nickname, selects the player
 * join type and resets player properties. A disconnect disables those buttons again. Joining a
 * room loads the game scene.
 */
using Photon.Pun;
using Photon.Realtime;

using ThrowingBall;

using UnityEngine;

public class TitleApplicationService : MonoBehaviourPunCallbacks
{
    public override void OnConnectedToMaster()
    {
        //ロビーに入る
        PhotonNetwork.JoinLobby();

        //ボタンを有効化
        TitleUIController uIController = FindObjectOfType<TitleUIController>();
        uIController.SetState_RoomSelectButton(true);

        //入室タイプを選択できるようボタンを有効化
        uIController.SetState_JoinTypeButton(true);

        //設定したNickNameを登録
        PhotonNetwork.LocalPlayer.NickName = NickName.Get_Value();

        // Selects the player join type as the default once connected.
        FindObjectOfType<JoinTypeSetter>().Set_PlayerType();

        //プロパティ周りの設定
        PropatyDomainService propatyDomainService = FindObjectOfType<PropatyDomainService>();
        propatyDomainService.PlayerPropatyReset();
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        //ボタンを無効化
        TitleUIController uIController = FindObjectOfType<TitleUIController>();
        uIController.SetState_RoomSelectButton(false);

        //入室タイプを選択できるようボタンを無効化
        uIController.SetState_JoinTypeButton(false);
    }

    public override void OnJoinedRoom()
    {
        JoinType joinType = FindObjectOfType<JoinTypeSetter>().This_JoinType;
        SceneTrance trance = FindObjectOfType<SceneTrance>();
        // Pauses Photon message dispatch so incoming messages wait during the scene load; nothing
        // here turns it back on.
        PhotonNetwork.IsMessageQueueRunning = false;
        trance.Trance("ThrowingBallGame");
    }
}
