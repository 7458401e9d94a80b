/*
 * Drives the title menu: it toggles groups of button objects between mode choice, online or
 * offline setup and room choice. The static fields network, team, Player_Count and playerFlag
 * carry the player's choices into later scenes. Offline play loads a game scene after a 0.5 second
 * Invoke. Online play connects to Photon, enables room buttons once a lobby is joined, and colours
 * occupied rooms when InRoomPlayerCounter reports a room list update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

public class TitleUI : MonoBehaviourPunCallbacks {

  [SerializeField]
  private PhotonManager photonMG;

  [SerializeField]
  private TitleManager titleManager;

  [SerializeField]
  private GameObject[] multioffButton;

  [SerializeField]
  private GameObject[] footRaceMultionButton;

  [SerializeField]
  private GameObject[] tugOfWarMultionButton;

  [SerializeField]
  private GameObject[] footRaceRoomOffButton;

  [SerializeField]
  private GameObject[] tugOfWarRoomOffButton;

  [SerializeField]
  private GameObject[] roomOnButton;

  [SerializeField]
  private GameObject[] indRoomOnObject;

  [SerializeField]
  private GameObject keyBoard;

  [SerializeField]
  private GameObject footRaceOfflineButtons;

  [SerializeField]
  private TextMeshProUGUI text_PlayerCount;

  /// <summary>
  /// "Online" or "Offline"; TeamManager skips all work unless this is "Online".
  /// </summary>
  public static string network = "";

  [SerializeField]
  private string gameVersion = "0.2";

  public Image playerChara;

  public GameObject[] joinRoomButtons;

  public TextMeshProUGUI[] roomButtonText;

  [SerializeField]
  private AudioSource SE;
  public AudioClip click;
  public static string team;

  public static int Player_Count;

  private RoomManager roomManager;

  private InRoomPlayerCounter playerCounter;

  /// <summary>
  /// Set by PlayerOrSpectatorButton just before the room join it triggers.
  /// </summary>
  public static bool playerFlag = true;

  [SerializeField]
  private GameObject optionCanvas;

  [SerializeField]
  private GameObject musicButton;
  
  //---------------------------------------------------------------

  // Start is called before the first frame update
  void Start()
  {
    playerCounter = FindObjectOfType<InRoomPlayerCounter>();

    //プレイ中のルーム内でのシーンの同期を行わない
    PhotonNetwork.AutomaticallySyncScene = false;
    // Photon only matches clients that report the same GameVersion, so changing gameVersion
    // separates builds.
    PhotonNetwork.GameVersion = gameVersion;

    roomManager = FindObjectOfType<RoomManager>();

    // Start resets the static choices each time the title scene loads, so stale values from a
    // previous game don't carry over.
    team = "";
    GameManager.stage = 1;
    CPUCon.Strength = 0;
    ChangeSprite();
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  //マルチボタンを押した時の処理
  public void Multi(string gameName) {
    network = "Online";
    // Room buttons stay non-interactable until OnJoinedLobby fires for this connection.
    PhotonNetwork.ConnectUsingSettings();

    for (int i = 0; i < multioffButton.Length; i++)
    {
      multioffButton[i].SetActive(false);
    }

    if(gameName== "FootRace")
    {
      for (int i = 0; i < footRaceMultionButton.Length; i++)
      {
        footRaceMultionButton[i].SetActive(true);
      }
    }
    else if(gameName == "TugOfWar")
    {
      for (int i = 0; i < tugOfWarMultionButton.Length; i++)
      {
        tugOfWarMultionButton[i].SetActive(true);
      }
    }
  }

  //オフラインボタンを押した時の処理
  public void Footrace_OffLine_Button(string gameName)
  {
    for (int i = 0; i < multioffButton.Length; i++)
    {
      multioffButton[i].SetActive(false);
    }

    if (gameName == "FootRace")
    {
      footRaceOfflineButtons.SetActive(true);
    }
  }

  //オフラインで戻るを押した時の処理
  public void Footrace_Offline_ReturnButton(string gameName)
  {
    for (int i = 0; i < multioffButton.Length; i++)
    {
      multioffButton[i].SetActive(true);
    }

    if (gameName == "FootRace")
    {
      footRaceOfflineButtons.SetActive(false);
    }
  }

  //CPUとオフラインで戦う
  public void Offline_CPU_Battle(string gameName) 
  {
    // Offline always plays as team A; Player_Count 1 here and 2 in the two-player path.
    network = "Offline";
    team = "A";
    Player_Count = 1;

    if (gameName== "FootRace")
    {
      // Invoke finds the method by name, so renaming FootRaceScene or TugOfWarScene breaks this
      // without a compile error; any gameName other than "FootRace" loads the tug-of-war scene.
      Invoke("FootRaceScene",0.5f);
    }
    else
    {
      Invoke("TugOfWarScene",0.5f);
    }
  }

  //ふたりでオフラインで戦う
  public void Offline_TwoPlayerBattle(string gameName) 
  {
    network = "Offline";
    team = "A";
    Player_Count = 2;

    if (gameName == "FootRace")
    {
      Invoke("FootRaceScene",0.5f);
    }
    else
    {
      Invoke("TugOfWarScene",0.5f);
    }
  }

  private void FootRaceScene()
  {
    SceneManager.LoadScene("Game");
  }

  private void TugOfWarScene()
  {
    SceneManager.LoadScene("Tug_of_War");
  }

  //マルチで戻るを押した時の処理
  public void MultiBack() {
    // Join buttons are disabled here right away as well as in OnLeftLobby.
    PhotonNetwork.Disconnect();

    for(int i=0;i<joinRoomButtons.Length;i++)
    {
      joinRoomButtons[i].GetComponent<Button>().interactable=false;
    }

    for (int i = 0; i < multioffButton.Length; i++)
    {
      multioffButton[i].SetActive(true);
    }

    for (int i = 0; i < footRaceMultionButton.Length; i++)
    {
      footRaceMultionButton[i].SetActive(false);
    }

    for (int i = 0; i < tugOfWarMultionButton.Length; i++)
    {
      tugOfWarMultionButton[i].SetActive(false);
    }
  }

  public void EndButton()
  {
    Application.Quit();
  }

  public void OptionButton()
  {
    // Hides this canvas rather than disabling the object, so this script keeps running.
    GetComponent<Canvas> ().enabled = false;
    musicButton.SetActive(false);
    optionCanvas.GetComponent<Canvas> ().enabled = true;
  }

  public void ClickSound()
  {
    SE.PlayOneShot(click);
  }

  public void FootRaceRoomButton(string room_name)
  {
    // The nickname is set here, before PlayerOrSpectatorButton joins the room.
    PhotonNetwork.NickName = PlayerNameManager.playerName;

    //指定した部屋名を設定する
    PhotonManager.roomName = room_name;

    // RoomManager keeps the name; PlayerOrSpectatorButton reads it back through Get_NowRoomName.
    RoomManager.Set_RoomName(room_name);

    for (int i = 0; i < footRaceRoomOffButton.Length; i++)
    {
      footRaceRoomOffButton[i].SetActive(false);
    }

    for (int i = 0; i < roomOnButton.Length; i++)
    {
      roomOnButton[i].SetActive(true);
    }
  }

  public void PlayerOrSpectatorButton(bool flag)
  {
    playerFlag = flag;

    roomManager.JoinRoom(RoomManager.Get_NowRoomName());
  }

  public void TugOfWarRoomButton(string roomNum)
  {
    PhotonNetwork.NickName = PlayerNameManager.playerName;

    //指定した綱引きの部屋名を設定する
    PhotonManager.roomName = roomNum;

    RoomManager.Set_RoomName(roomNum);

    for (int i = 0; i < tugOfWarRoomOffButton.Length; i++)
    {
      tugOfWarRoomOffButton[i].SetActive(false);
    }

    for (int i = 0; i < roomOnButton.Length; i++)
    {
      roomOnButton[i].SetActive(true);
    }
  }

  public void RoomBack()
  {
    for (int i = 0; i < roomOnButton.Length; i++)
    {
      roomOnButton[i].SetActive(false);
    }

    // Only Room7–Room9 restore the tug-of-war buttons; any other name, Room4–Room6 included,
    // restores the foot race buttons.
    if(PhotonManager.roomName== "Room7" || PhotonManager.roomName == "Room8" || PhotonManager.roomName == "Room9")
    {
      for (int i = 0; i < tugOfWarRoomOffButton.Length; i++)
      {
        tugOfWarRoomOffButton[i].SetActive(true);
      }
    }
    else
    {
      for (int i = 0; i < footRaceRoomOffButton.Length; i++)
      {
        footRaceRoomOffButton[i].SetActive(true);
      }
    }
  }

  public void RoomSelectButton_State_Update()
  {
    List<RoomInfo> PlayerInRoom_List = playerCounter.PlayerInRoomList;

    foreach(GameObject room in joinRoomButtons)
    {
      bool is_Contain = false;

      foreach(RoomInfo roomInfo in PlayerInRoom_List)
      {
        // Substring match of the room name inside the button object's name, as in
        // InRoomPlayerCounter.
        if(room.name.Contains(roomInfo.Name))
        {
          is_Contain = true;
          break;
        }
      }

      //Room内に人がいたら
      if(is_Contain)
      {
        //部屋ボタンの色を変える
        room.GetComponent<Image>().color=Color.green;
      }
      else
      {
        //色を戻す
        room.GetComponent<Image>().color=new Color32(231,231,231,255);
      }
    }
  }

  //ロビーに接続した時
  public override void OnJoinedLobby()
  {
    // Room buttons become usable only while in the lobby, so a room list exists to choose from.
    foreach (GameObject room in joinRoomButtons)
    {  
      room.GetComponent<Button>().interactable=true;
    }
  }

  //ロビーから出た時
  public override void OnLeftLobby()
  {
    foreach (GameObject room in joinRoomButtons)
    {
      room.GetComponent<Button>().interactable = false;
    }
  }

  public void InputNameButton()
  {
    keyBoard.SetActive(true);
  }

  public void ChangeSprite()
  {
    // Copies the sprite from the child "Image" of the object named by OptionUI.Object;
    // GameObject.Find only finds active objects.
    playerChara.sprite = GameObject.Find(OptionUI.Object + "/Image").GetComponent<Image>().sprite;
  }
  
}
