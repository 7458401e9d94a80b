/*
 * On start, passes the joined Photon room's name to the room info display.
 */
using Photon.Pun;

using UnityEngine;

public class RoomInfomation : MonoBehaviour
{
    private void Start()
    {
        RoomInfomationUserInterface userInterface = FindObjectOfType<RoomInfomationUserInterface>();
        userInterface.Set_RoomName(PhotonNetwork.CurrentRoom.Name);
    }
}
