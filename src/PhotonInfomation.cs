/*
 * Forwards Photon callbacks to the info display: connecting and disconnecting update the server
 * text, and joining a lobby fills the lobby text.
 */
using Photon.Pun;
using Photon.Realtime;

using UnityEngine;

public class PhotonInfomation : MonoBehaviourPunCallbacks
{
    private PhotonInfomationUserInterface userInterface;

    private void Start()
    {
        // Resolved in Start, so the callbacks below depend on Start having run first.
        userInterface = FindObjectOfType<PhotonInfomationUserInterface>();
    }

    public override void OnConnected()
    {
        userInterface.SetServerDisplay(true);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        userInterface.SetServerDisplay(false);
    }

    public override void OnJoinedLobby()
    {
        userInterface.SetLobbyDisplay(true);
    }
}
