/*
 * Renames the GameObject after the Photon actor number of its owner; owner 2 gives "ActorNumber
 * 2".
 */
using UnityEngine;
using Photon.Pun;

[RequireComponent(typeof(PhotonView))]
public class ChangeName : MonoBehaviour
{
    private void Start()
    {
        PhotonView photonView = GetComponent<PhotonView>();
        name = string.Format("ActorNumber {0}", photonView.OwnerActorNr);
    }
}
