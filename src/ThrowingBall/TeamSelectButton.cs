/*
 * UI button handlers. Each one sets the local player's team property to Red or White, and Photon
 * shares it with the room.
 */
using UnityEngine;
using Photon.Pun;


namespace ThrowingBall
{
    public class TeamSelectButton : MonoBehaviour
    {
        public void SelectRed()
        {
            PhotonNetwork.LocalPlayer.Set_Team(TeamType.Red);
        }
        public void SelectWhite()
        {
            PhotonNetwork.LocalPlayer.Set_Team(TeamType.White);
        }
    }
}
