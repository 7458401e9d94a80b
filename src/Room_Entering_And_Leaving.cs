/*
 * Maintains room membership state over Photon callbacks. It keeps the "JoinPlayerCount" room
 * property equal to JoinPlayerDate's count when players leave or change properties, and it sends
 * everyone to the title when the master client changes. At start, it hides the local lane marker
 * for a player whose "Player_Propaty" is "Watcher".
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class Room_Entering_And_Leaving : MonoBehaviourPunCallbacks
{
    private readonly string JoinPlayerCount_Key = "JoinPlayerCount";
    private readonly string player_Propaty = "Player_Propaty";

    private JoinPlayerDate joinPlayerDate;
    private int count;

    private void Start()
    {
        joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
        if (Get_PlayerPropaty(PhotonNetwork.LocalPlayer) == "Watcher")
        {
            FindObjectOfType<GameStartUI>().NoDisplay_MyLaneObject();
        }
    }

    /// <summary>
    /// プロパティ
    /// </summary>
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // Only the master rewrites the count after a departure.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        //カスタムプロパティ　退出したプレイヤーのものが引き継がれているので上書きしなければいけない
        int value = joinPlayerDate.Get_JoinPlayerCount();
        Hashtable changedCustomPropaty = new Hashtable();
        changedCustomPropaty[JoinPlayerCount_Key] = value;
        PhotonNetwork.CurrentRoom.SetCustomProperties(changedCustomPropaty);
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        // Any change of master sends this client back to the title.
        // 綱引きはGameUI、徒競走はSystemManager_GameSceneからタイトルへ戻る
        GameUI gameUI = FindObjectOfType<GameUI>();
        // Which manager exists depends on the scene, so GameUI is tried first and
        // SystemManager_GameScene is the fallback.
        if (gameUI != null) gameUI.Title();
        else FindObjectOfType<SystemManager_GameScene>().ReturnToTitle();
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {

        //カスタムプロパティ　退出したプレイヤーのものが引き継がれているので上書きしなければいけない
        int value = joinPlayerDate.Get_JoinPlayerCount();
        Hashtable changedCustomPropaty = new Hashtable();
        changedCustomPropaty[JoinPlayerCount_Key] = value;
        PhotonNetwork.CurrentRoom.SetCustomProperties(changedCustomPropaty);
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        foreach (var key in propertiesThatChanged.Keys)
        {
            // Only the join count key is logged; other changed keys are ignored.
            if (key as string == JoinPlayerCount_Key)
            {
                Debug.Log("joinの数" + propertiesThatChanged[key]);
            }
        }
    }

    private string Get_PlayerPropaty(Player player)
    {
        // Missing or non-string values yield "", so callers can compare with plain strings.
        string propaty = player.CustomProperties[player_Propaty] as string;

        if (propaty != null)
        {
            return propaty;
        }
        return "";
    }
}
