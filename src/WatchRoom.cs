/*
 * Enables the watch button only when the room chosen in RoomSelectManager has a joined player, as
 * reported by InRoomPlayerCounter.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class WatchRoom : MonoBehaviour
{
  [SerializeField]
  private Button WatchButton;

  private RoomSelectManager selectManager;

  private InRoomPlayerCounter playerCounter;

  // Start is called before the first frame update
  void Start()
  {
    selectManager = FindObjectOfType<RoomSelectManager>();
    playerCounter = FindObjectOfType<InRoomPlayerCounter>();

    // Starts disabled; only InRoomPlayerCounter's room list update calls ButtonStateUpdate to turn
    // it on.
    WatchButton.interactable=false;
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  public void ButtonStateUpdate()
  {
    // The name is read fresh on every call, so the state always follows the current selection.
    string roomName=selectManager.GetRoomName();

    //誰かRoomにプレイしている人がいるかどうか
    if (playerCounter.Get_PlayerInRoomListContai(roomName))
    {
      WatchButton.interactable=true;
    }
    else if(!playerCounter.Get_PlayerInRoomListContai(roomName))
    {
      WatchButton.interactable=false;
    }
  }
}
