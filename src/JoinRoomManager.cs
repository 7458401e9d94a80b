/*
 * Enables the join button only when the room chosen in RoomSelectManager is neither in play nor
 * full. The button starts disabled and changes only when ButtonStateUpdate runs, which
 * InPlayRoomManager calls after each room-list update.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;
using TMPro;

//ルーム管理
public class JoinRoomManager : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private Button JoinButton;

    private InRoomPlayerCounter playerCounter;

    private InPlayRoomManager inGameRoomManager;

    private RoomSelectManager selectManager;

    private void Start()
    {
        JoinButton.interactable = false;

        playerCounter = FindObjectOfType<InRoomPlayerCounter>();

        inGameRoomManager = FindObjectOfType<InPlayRoomManager>();

        selectManager = FindObjectOfType<RoomSelectManager>();
    }

    // 選択中の部屋に入れるかを判定
    public void ButtonStateUpdate()
    {
        string select_roomName = selectManager.GetRoomName();

        //進行中のルームだったら
        if (inGameRoomManager.Get_CheckContain(select_roomName))
        {
            JoinButton.interactable = false;
            return;
        }

        //部屋の人数が最大だったら
        if (playerCounter.Get_MaxRoomContain(select_roomName))
        {
            JoinButton.interactable = false;
            return;
        }

        JoinButton.interactable = true;

    }
}
