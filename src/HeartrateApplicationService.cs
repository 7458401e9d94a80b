/*
 * Turns heart-rate messages from the serial handler into runner moves and on-screen heart-rate
 * feedback. Start finds the line components and the offline or online character factory, then
 * subscribes to incoming serial data. Setup must run in the race scene before readings are used;
 * it picks this player's heart-rate panel, lane canvases and character. Each reading then makes
 * the character act once, updates the BPM display and heart animation, and plots a point on the
 * lane graph. Online, these go out as buffered RPCs so every client, including later joiners,
 * shows the same state.
 */
using UnityEngine;
using Photon.Pun;
using System;
using UnityEngine.SceneManagement;


/// <summary>
/// RequireComponent makes Unity add both components alongside this one, so the GetComponent calls
/// in Start find them.
/// </summary>
[RequireComponent(typeof(LinePainter))]
[RequireComponent(typeof(LineRenderer))]

public class HeartrateApplicationService : MonoBehaviourPunCallbacks
{

    [SerializeField] Canvas[] Canvas_2PLayer;
    [SerializeField] Canvas[] Canvas_6Player;
    [SerializeField] HeartrateUI[] heartrateUI_2P;
    [SerializeField] HeartrateUI[] heartrateUI_6P;


    /// <summary>
    /// 自分の心拍UI
    /// </summary>
    private HeartrateUI my_heartrateUI;

    private SerialHandler serialHandler;

    /// <summary>
    /// 自分のレーンにするキャンバス
    /// </summary>
    private Canvas[] this_LaneCanvas;

    /// <summary>
    /// 自分のレーンの番号
    /// </summary>
    private int lane_Number;

    private LinePainter linePainter;

    private LineRenderer lineRenderer;

    private IHeartrateCharacterController characterController;

    private ICharacterFactory characterFactory;

    private GameObject My_Character;

    private void Start()
    {
        linePainter = GetComponent<LinePainter>();

        lineRenderer = GetComponent<LineRenderer>();

        if (TitleUI.network == "Online")
        {
            characterFactory = FindObjectOfType<RunnerFactry_Online>();
        }
        else if (TitleUI.network == "Offline")
        {
            characterFactory = FindObjectOfType<RunnerFactry_Offline>();
        }

        serialHandler = FindObjectOfType<SerialHandler>();
        // Subscribed here and removed in SceneUnLoad; a handler left subscribed would keep calling
        // into this object after its scene is gone.
        serialHandler.OnDataReceived += OndatadRecived;

        SceneManager.sceneUnloaded += SceneUnLoad;
    }

    public void Setup()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case ("Game"):
                {
                    this.characterController = FindObjectOfType<HeartrateRunnerController>();
                    if (TitleUI.network == "Online")
                    {
                        int player_index = -1;

                        // The lane index is the local player's position in the join list, and the
                        // same index selects the heart-rate panel and later the graph lane; -1
                        // means the local player is not listed.
                        player_index = Array.IndexOf(FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerList(), PhotonNetwork.LocalPlayer);

                        lane_Number = player_index;

                        // Leaving here skips the panel, canvas and character assignment.
                        if (player_index < 0)
                        {
                            break;
                        }

                        // Room1 to Room3 choose the two-lane layout and Room4 to Room6 the
                        // six-lane one; any other room name matches neither branch.
                        if (this.Get_LaneType() == "2Lane")
                        {
                            this.my_heartrateUI = heartrateUI_2P[player_index];

                            this.this_LaneCanvas = Canvas_2PLayer;
                        }
                        else if (this.Get_LaneType() == "6Lane")
                        {
                            this.my_heartrateUI = heartrateUI_6P[player_index];

                            this.this_LaneCanvas = Canvas_6Player;

                            // The six-lane layout also changes the graph's upper and lower bounds
                            // before SetInstance receives the canvases.
                            linePainter.Chage_UpperPos_LowPos(5.7f, -0.7f);
                        }
                    }
                    else if (TitleUI.network == "Offline")
                    {
                        // Offline uses the first two-lane panel, and lane_Number is not set on
                        // this path, so the graph uses its default of 0.
                        this.my_heartrateUI = heartrateUI_2P[0];

                        this.this_LaneCanvas = Canvas_2PLayer;
                    }

                    if (SerialHandler.Get_HeartrateMode) { this.my_heartrateUI.Is_Active(true); }

                    this.my_heartrateUI.Set_PlayerName(PlayerNameManager.playerName);

                    this.linePainter.SetInstance(this_LaneCanvas, lineRenderer);

                    // Cached so each reading can plot at this character's current position.
                    this.My_Character = this.characterFactory.Get_MyCharacter();

                    break;
                }
            case ("TguofWar"):
                {
                    break;
                }
        }
    }

    private void OndatadRecived(string message)
    {
        // A message needs at least two comma-separated fields, and the second must parse as a
        // float; for "a,72" the BPM is 72.
        var data = message.Split(',');
      
        string bpm = data[1];

        this.Heartrate_Action(bpm);
    }

    private void Heartrate_Action(string bpm)
    {
        // Setupの前（カウントダウン前など）に届いた心拍は使わない
        if (this.characterController == null)
        {
            return;
        }

        // The character acts once per reading, whatever the BPM value.
        this.characterController.HeartrateAction();

        switch (SceneManager.GetActiveScene().name)
        {
            case ("Game"):
                {
                    if (TitleUI.network == "Online")
                    {
                        // AllBuffered sends to every client including this one and keeps the calls
                        // for players who join later.
                        this.my_heartrateUI.photonView.RPC("Set_BPMValue", RpcTarget.AllBuffered, float.Parse(bpm));

                        this.my_heartrateUI.photonView.RPC("HeartMove", RpcTarget.AllBuffered);

                        // Position, BPM and lane number travel together so that every client plots
                        // the point on the same lane.
                        this.photonView.RPC("Paint_Point", RpcTarget.AllBuffered, this.My_Character.transform.position, float.Parse(bpm), this.lane_Number);
                    }
                    else if (TitleUI.network == "Offline")
                    {
                        this.my_heartrateUI.Set_BPMValue(float.Parse(bpm));
                        
                        this.my_heartrateUI.HeartMove();

                        this.linePainter.Paint_Point(this.My_Character.transform.position, float.Parse(bpm), this.lane_Number);
                    }
                    break;
                }
            case ("Tug_of_War"):
                {
                    break;
                }
        }

    }

    private string Get_LaneType()
    {
        // Only the room name decides the layout.
        switch (PhotonNetwork.CurrentRoom.Name)
        {
            case ("Room1"):
                {
                    return "2Lane";
                }
            case ("Room2"):
                {
                    return "2Lane";
                }
            case ("Room3"):
                {
                    return "2Lane";
                }
            case ("Room4"):
                {
                    return "6Lane";
                }
            case ("Room5"):
                {
                    return "6Lane";
                }
            case ("Room6"):
                {
                    return "6Lane";
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    private void SceneUnLoad(Scene thisScene)
    {
        // Both handlers are removed when any scene unloads, so later readings no longer reach this
        // object.
        serialHandler.OnDataReceived -= OndatadRecived;

        SceneManager.sceneUnloaded -= SceneUnLoad;
    }
}
