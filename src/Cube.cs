using UnityEngine;
using Photon.Pun;

public class Cube : MonoBehaviourPunCallbacks
{

    // Start is called before the first frame update
    void Start()
    {
        if(photonView.IsMine) { var Pun_Player = photonView.Owner;  }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
