/*
 * Rebuilds a numbered "Player List" text from JoinPlayerDate's joined players at start and after
 * every room property change. For example, two players give "Player List\n1. Alice\n2. Bob\n".
 */
using UnityEngine;
using TMPro;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;

public class JoinPlayerListInterface : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private TextMeshProUGUI playerList_Text;
    private JoinPlayerDate joinPlayerDate;

    private void Start()
    {
        joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
        ListUpdate();
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        ListUpdate();
    }

    /// <summary>
    /// リストの更新
    /// </summary>
    private void ListUpdate()
    {
        // OnRoomPropertiesUpdate can arrive before Start has cached the reference.
        if (joinPlayerDate == null)
        {
            joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
        }
        Player[] player_array = joinPlayerDate.Get_JoinPlayerList();
        string str = "Player List\n";
        for (int i = 0; i < player_array.Length; i++)
        {
            str += (i + 1) + ". " + player_array[i].NickName + "\n";
        }
        playerList_Text.text = str;
    }
}
