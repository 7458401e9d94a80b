/*
 * An RPC that pushes this object's Rigidbody with the given force vector.
 */
using UnityEngine;
using Photon.Pun;

public class Shot : MonoBehaviourPunCallbacks
{ 
    [PunRPC]
    public void Handler(Vector3 speed) 
    { 
        GetComponent<Rigidbody>().AddForce(speed);
    }
}
