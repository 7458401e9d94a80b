/*
 * Prepares the race scene's UI. SetUp hides the start and countdown canvases, enables the push
 * button and starts the mouse movement system. LaneSetup marks the local player's lane. Offline,
 * this is always the first 2-player lane. Online, the lane is chosen by the local player's index
 * in JoinPlayerDate's list and by the lane layout tied to the room name.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class RaceGameUISetup : MonoBehaviour, GameUISetUp
{
    // ゲームスタートUIキャンバス
    [SerializeField]
    private Canvas canvas_StartUI;
    // カウントダウンUIキャンパス
    [SerializeField]
    private Canvas canvas_Countdown;
    // プッシュボタン
    [SerializeField]
    private Button PushButton;
    // 座標
    private readonly float[] myLane_z_Coordinate2P = { -2.648f, -3.74f };
    private readonly float[] myLane_z_Coordinate6P = { -2.277f, -2.63f, -2.983f, -3.33f, -3.685f, -4.02f };
    // レーン
    [SerializeField]
    private GameObject myLaneFloorObject2P;
    [SerializeField]
    private GameObject myLaneFloorObject6P;
    // レーン番号
    [SerializeField]
    private GameObject myLaneTextObject2P;
    [SerializeField]
    private GameObject myLaneTextObject6P;

    // 徒競走ゲームのUIのセットアップ
    public void SetUp()
    {
        // キャンバス：１，４
        canvas_StartUI.enabled = false;
        // キャンバス：２，５
        canvas_Countdown.enabled = false;
        // ボタン
        PushButton.gameObject.SetActive(true);
        PushButton.interactable = true;
        FindObjectOfType<MouseMove.RunGame_MouseMoveAction>().SystemStart();
    }

    /// <summary>
    /// 自分のレーンの表示
    /// </summary>
    public void LaneSetup()
    {
        //一人用
        if (TitleUI.network == "Offline")
        {
            myLaneFloorObject2P.SetActive(true);
            myLaneFloorObject6P.SetActive(false);

            myLaneTextObject2P.GetComponent<RectTransform>().anchoredPosition3D
                = new Vector3(-2.6f, 0.4f, myLane_z_Coordinate2P[0]);
            myLaneFloorObject2P.transform.localPosition
                = new Vector3(-0.08f, 0.3f, myLane_z_Coordinate2P[0]);

        }
        // オンライン
        else if (TitleUI.network == "Online")
        {
            Set_MyLane();
        }
    }

    /// <summary>
    /// 自分のレーンを表示
    /// </summary>
    private void Set_MyLane()
    {
        myLaneFloorObject2P.SetActive(false);
        myLaneFloorObject6P.SetActive(false);

        // The player's index in this list is their lane number.
        Player[] player_list = FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerList();
        int player_number;

        player_number = System.Array.IndexOf(player_list, PhotonNetwork.LocalPlayer);
        // A local player missing from the join list gets no lane marker, since both markers were
        // hidden above.
        if (player_number < 0)
        {
            return;
        }

        // Room1–3 use the 2-lane layout and Room4–6 the 6-lane layout. For example, the third
        // player in Room5 gets z = -2.983. Any other room name returns None, so no marker is
        // shown.
        switch (Get_ThisRaceType())
        {
            case RaceType.Lane_2P:
                myLaneFloorObject2P.SetActive(true);

                myLaneTextObject2P.GetComponent<RectTransform>().anchoredPosition3D
                    = new Vector3(-2.6f, 0.4f, myLane_z_Coordinate2P[player_number]);
                myLaneFloorObject2P.transform.localPosition
                    = new Vector3(-0.08f, 0.3f, myLane_z_Coordinate2P[player_number]);
                break;

            case RaceType.Lane_6P:
                myLaneFloorObject6P.SetActive(true);
                myLaneTextObject6P.GetComponent<RectTransform>().anchoredPosition3D
                    = new Vector3(-0.1f, 0.4f, myLane_z_Coordinate6P[player_number]);
                myLaneFloorObject6P.transform.localPosition
                    = new Vector3(-0.11f, 0.3f, myLane_z_Coordinate6P[player_number]);
                break;
        }
    }

    /// <summary>
    /// このレースゲーム
    /// </summary>
    private RaceType Get_ThisRaceType()
    {
        switch (PhotonNetwork.CurrentRoom.Name)
        {
            case "Room1":
            case "Room2":
            case "Room3":
                return RaceType.Lane_2P;

            case "Room4":
            case "Room5":
            case "Room6":
                return RaceType.Lane_6P;
            default:
                return RaceType.None;
        }
    }
}
