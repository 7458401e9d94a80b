/*
 * Writes Photon connection and lobby details into Japanese text labels.
 */
using TMPro;

using Photon.Pun;
using UnityEngine;

public class PhotonInfomationUserInterface : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_GameVertion;
    [SerializeField] private TextMeshProUGUI text_AppVertion;
    [SerializeField] private TextMeshProUGUI text_Server;
    [SerializeField] private TextMeshProUGUI text_ServerID;

    [SerializeField] private TextMeshProUGUI text_Lobby;

    public void SetServerDisplay(bool is_connect)
    {
        // Only the connected branch fills the version and address labels; on failure just the
        // server label changes, so the other labels keep their previous text.
        if (is_connect)
        {
            text_GameVertion.text = "ゲームバージョン: " + PhotonNetwork.GameVersion;
            text_AppVertion.text = "アプリバージョン: " + PhotonNetwork.AppVersion;

            text_Server.text = "接続サーバー: " + PhotonNetwork.Server.ToString();
            text_ServerID.text = "サーバーアドレス: " + PhotonNetwork.ServerAddress;
        }
        else
        {
            text_Server.text = "サーバーに接続できません";
        }
    }

    public void SetLobbyDisplay(bool is_inlobby)
    {
        if (is_inlobby)
        {
            // Writes the current lobby's string form.
            text_Lobby.text = PhotonNetwork.CurrentLobby.ToString();
        }
        else
        {
            // PhotonInfomation only ever passes true, so this branch is not reached from there.
            text_Lobby.text = "ロビー入室していません";
        }
    }
}
