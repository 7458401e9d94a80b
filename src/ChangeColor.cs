/*
 * Gives each networked object a random colour chosen only by its owner and applied on every
 * client.
 */
using System;
using UnityEngine;
using Photon.Pun;
using Random = System.Random;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(PhotonView))]
public class ChangeColor : MonoBehaviour
{
    private PhotonView photonView;
    
    private void Start()
    {
        photonView = GetComponent<PhotonView>();

        if (photonView.IsMine) 
        {
            Color c = UnityEngine.Random.ColorHSV();
            // AllBuffered keeps the call on the server, so players who join later also apply the
            // same colour. The colour travels as a Vector3 holding the RGB values.
            photonView.RPC("ChangeColour", RpcTarget.AllBuffered, new Vector3(c.r, c.g, c.b));
        }
    }

    [PunRPC]
    private void ChangeColour(Vector3 randomColor)
    {
        GetComponent<Renderer>().material.SetColor("_Color", new Color(randomColor.x, randomColor.y, randomColor.z));
    }
}
