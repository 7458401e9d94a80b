/*
 * Makes the room-state TextMeshPro label visible and sets its text to the given string.
 */
using TMPro;
using UnityEngine;

public class PhotonInfoCanvasController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_RoomState;

    public void Set_RoomState(string room_name)
    {
        text_RoomState.enabled = true;
        text_RoomState.text = room_name;
    }
}
