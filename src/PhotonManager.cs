/*
 * Holds the shared pre-game countdown for a Photon room. When a player joins while the Game scene
 * is in BeforeGame, countFlag starts it; from then on the master client subtracts frame time from
 * startCount each Update. OnPhotonSerializeView carries startCount between clients: the writing
 * side sends its value and readers replace theirs, so all clients show one count.
 */
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;
using TMPro;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotonManager : MonoBehaviourPunCallbacks,IPunObservable
{
    [SerializeField]TitleUI titleUI;
    [SerializeField]GameUI gameUI;
    [SerializeField]GameStartUI gameStartUI;
    [SerializeField]GameManager gameManager;
    [SerializeField]TugOfWarManager tugOfWarManager;
    [SerializeField]Countdown.CountDown countDown;
    [SerializeField]PhotonView this_PhotonView;

    //JP: ゲームバージョン（変更があったらここを変更する）
    //EN: Game version (Change here when there is a change)
    [SerializeField]private string gameVersion = "0.2";
    [SerializeField]private byte maxPlayer;

    public bool watching;

    public bool countFlag;
    
    public float startCount = 120f;

    private int roomMaxPlayer;

    public static string roomName;

    public static int playerNum;

    public static int roomNum = 1;

    [SerializeField]private Button Join_Button;

    void Update()
    {
        //ゲーム内とゲーム待機部屋でカウントダウンの挙動が違う
        if(PhotonNetwork.IsMasterClient && countFlag == true) startCount -= Time.deltaTime;
    }
    
    //カウントダウンの同期
    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(startCount);
        }
        else
        {
            // The value is read back as a float, in the order it was sent; changing the type or
            // order on either side breaks the stream.
            startCount = (float)stream.ReceiveNext();
        }
    }

    //プレイヤーが入ったことにより起こる処理
    public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {        
        //PhotonNetworkは常にUpdateされ続けるのでゲーム内でのフラグ操作が他シーンでも行われる
        //それを防ぐためにマスターのカウントダウン開始はゲーム部屋でのみに操作する
        if(SceneManager.GetActiveScene().name == "Game")
        {
            // Either manager being in BeforeGame is enough. countFlag is never cleared here, so a
            // later join leaves a running count as it is.
            if(gameManager.gameMode == "BeforeGame" || tugOfWarManager.gameMode == "BeforeGame")
            {
                //カウントダウンを始める
                countFlag = true;
            }

            Debug.Log(newPlayer.NickName + " が入室しました。"); 
        }
    }
}
