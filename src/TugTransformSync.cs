/*
 * Syncs localPosition over a PhotonView: the writing side sends it, and each reading side
 * overwrites its own with the received Vector3 in the same order.
 */
using UnityEngine;
using Photon.Pun;

public class TugTransformSync : MonoBehaviourPunCallbacks, IPunObservable
{
  public void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info)
  {  
    Debug.Log(stream.IsWriting);
    //自分の位置をほかのユーザーに送信する（Transformで）
    if (stream.IsWriting)
    {
      stream.SendNext(transform.localPosition);
    }
    //位置を受け取る処理（Transformで）
    else
    {
      transform.localPosition=(Vector3)stream.ReceiveNext();
    }
  }
}
