/*
 * Step count shared through a PhotonView, starting at 20. Add_Step and Deduct_Step, callable as
 * RPCs, move it by 10 within 10..50. OnPhotonSerializeView sends the count from the writing side
 * and overwrites it on the reading side.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;

public class StepPropaty : MonoBehaviourPunCallbacks, IPunObservable
{
    private readonly int delta_StepCount = 10;
    private readonly int max_StepCount = 50;
    private readonly int min_StepCount = 10;

    private int StepCount = 20;

    /// <summary>
    /// セッター
    /// byPhotonMethod
    /// </summary>
    public void Set_StepCount(int step_count)
    {
        StepCount = step_count;
    }

    /// <summary>
    /// ゲッター
    /// </summary>
    public int Get_StepCount()
    {
        return StepCount;
    }

    /// <summary>
    /// 列を増やす
    /// </summary>
    [PunRPC]
    public void Add_Step()
    {
        // A step past 50 is dropped. For example, 40 becomes 50, and then 50 stays 50.
        if (StepCount + delta_StepCount > max_StepCount)
        {
            return;
        }
        StepCount += delta_StepCount;
    }

    /// <summary>
    /// 列を減らす
    /// </summary>
    [PunRPC]
    public void Deduct_Step()
    {
        // A step below 10 is dropped. For example, 20 becomes 10, and then 10 stays 10.
        if (StepCount - delta_StepCount < min_StepCount)
        {
            return;
        }
        StepCount -= delta_StepCount;
    }

    /// <summary>
    /// プロパティを共有する
    /// </summary>
    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // データの送信
            stream.SendNext(StepCount);
        }
        else
        {
            // データの受信
            StepCount = (int)(stream.ReceiveNext());
        }
    }
}
