/*
 * Fills text labels with server, player and room details taken from PhotonNetwork.
 */
using TMPro;

using Photon.Pun;
using UnityEngine;

public class RoomInfomationUserInterface : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_ServerText;
    [SerializeField] private TextMeshProUGUI text_ServerAddress;
    [SerializeField] private TextMeshProUGUI text_RoomName;
    [SerializeField] private TextMeshProUGUI text_PlayerID;

    public void Set_ServerText(bool is_connect)
    {
        // On failure only the server label is replaced; the address and player ID labels keep
        // their earlier values.
        if (is_connect)
        {
            text_ServerText.text = string.Format("サーバー: {0}", PhotonNetwork.Server);
            text_ServerAddress.text = "サーバーアドレス: " + PhotonNetwork.ServerAddress;

            text_PlayerID.text = "プレイヤーID: " + PhotonNetwork.LocalPlayer.UserId;
        }
        else
        {
            text_ServerText.text = "サーバーに接続できません";
        }
    }

    public void SetRoomDisplay(bool is_inroom)
    {
        if (is_inroom)
        {
            text_RoomName.text = PhotonNetwork.CurrentRoom.ToString();
        }
        else
        {
            text_RoomName.text = "ルームに入室していません";
        }
    }

    /// <summary>
    /// Writes the same label as SetRoomDisplay, so whichever of the two runs last decides the shown
    /// text; RoomInfomation calls this one at start.
    /// </summary>
    public void Set_RoomName(string roomname)
    {
        text_RoomName.text = roomname;
    }
}
