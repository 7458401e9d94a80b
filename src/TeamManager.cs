/*
 * Builds the A and B team rosters from each joined player's "Team" custom property, but only when
 * TitleUI.network is "Online". Rosters are rebuilt from JoinPlayerDate's player list at Start, on
 * any player property change and when a player leaves, and each rebuild is pushed to GameStartUI.
 * SelectTeam only writes the local player's property; the roster catches up when Photon reports
 * the change back through OnPlayerPropertiesUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class TeamManager : MonoBehaviourPunCallbacks
{
  public Team ATeam { get; private set; }
  public Team BTeam { get; private set; }

  public Team.Type My_Team { get; private set; }

  const string Team_Key = "Team";

  /// <summary>
  /// Seats per team; SelectTeam refuses a team already holding this many.
  /// </summary>
  const int Max_TeamMember = 5;

  GameStartUI startUI;

  //---------------------------------------------------------------------------------------------------

  //初期化
  private void Start()
  {
    //オフラインの場合は処理しない
    if (TitleUI.network != "Online")
    {
      return;
    }

    startUI=FindObjectOfType<GameStartUI>();

    JoinPlayerDate joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
    TeamListUpdate(joinPlayerDate.Get_JoinPlayerList());

    //Endシーン遷移時に関数実行を予約
    SceneManager.sceneUnloaded += SceneUnload;
  }

  //---------------------------------------------------------------------------------------------------

  //チームを選ぶ
  public void SelectTeam(string team)
  {
    //もしチームに入っている人数が指定の人数以上だったら
    if (team=="A" && ATeam.Get_TeamMember().Length >= Max_TeamMember)
    {
      return;
    }
    else if (team == "B" && BTeam.Get_TeamMember().Length >= Max_TeamMember)
    {
      return;
    }

    // The static choice and My_Team change at once, before the network round trip confirms the
    // property.
    TitleUI.team = team;

    if (team == "A")
    {
      My_Team = Team.Type.A;
    }
    else if (team == "B")
    {
      My_Team = Team.Type.B;
    }

    //チームを変える
    Hashtable team_Data = new Hashtable();
    team_Data[Team_Key] = team;
    // Other clients, and this one, rebuild rosters when the property update callback arrives.
    PhotonNetwork.LocalPlayer.SetCustomProperties(team_Data);
  }

  //自分のチームを独立に設定する
  private void Set_Independent()
  {
    My_Team = Team.Type.A;
  }

  //何かチームに入っているかどうか返す
  public string Get_JoinTeam(Player player)
  {
    //自分が入っているチームを取得
    string my_Team=player.CustomProperties[Team_Key] as string;

    // Returns "" for no team, whereas Get_Team returns "NoPlayer"; callers only compare against
    // "A" and "B".
    if(my_Team==null)
    {
      return "";
    }
    else
    {
      return my_Team;
    }
  }

  //自分の入っているチームのメンバー全員を配列で返す
  public Player[] GetMyTeamMember()
  {
    string my_TeamName = Get_JoinTeam(PhotonNetwork.LocalPlayer);

    if (my_TeamName == "A")
    {
      return ATeam.Get_TeamMember();
    }
    else if (my_TeamName == "B")
    {
      return BTeam.Get_TeamMember();
    }
    else
    {
      Debug.LogError("所属チームがありません");
      return new Player[0];
    }
  }

  //自分のチームメンバーから指定した人の番号を返す
  public int Get_Number(Player player)
  {
    // Index follows the order of JoinPlayerDate's list. Example: roster [p1, p2, p3] gives p2 → 1;
    // a player not in the local team gives -1.
    Player[] my_TeamMember = GetMyTeamMember();

    for (int i = 0; i < my_TeamMember.Length; i++)
    {
      if (my_TeamMember[i] == player)
      {
        return i;
      }
    }

    //見つからなかったら
    return -1;
  }

  private string Get_Team(Player player)
  {
    string team = player.CustomProperties[Team_Key] as string;

    if (team==null)
    {
      return "NoPlayer";
    }
    else
    {
      return team;
    }
  }

  //プレイヤーのプロパティが更新された時に呼ばれる
  public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
  {
    JoinPlayerDate joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
    TeamListUpdate(joinPlayerDate.Get_JoinPlayerList());
  }

  //Playerが抜けた時に呼ばれるコールバック
  public override void OnPlayerLeftRoom(Player otherPlayer)
  {
    JoinPlayerDate joinPlayerDate = FindObjectOfType<JoinPlayerDate>();
    TeamListUpdate(joinPlayerDate.Get_JoinPlayerList());
  }

  //チーム情報変更時にリスト更新
  private void TeamListUpdate(Player[] room_players)
  {
    // These locals hide the ATeam/BTeam properties, which is why the assignments below use this.
    List<Player> ATeam = new List<Player>();
    List<Player> BTeam = new List<Player>();

    // Players without a team, or with any value other than "A" or "B", land on neither roster.
    foreach (Player roomPlayer in room_players)
    {
      if (Get_Team(roomPlayer) == "A")
      {
        ATeam.Add(roomPlayer);
      }
      else if (Get_Team(roomPlayer) == "B")
      {
        BTeam.Add(roomPlayer);
      }
    }

    this.ATeam = new Team(Team.Type.A, ATeam.ToArray());
    this.BTeam = new Team(Team.Type.B, BTeam.ToArray());

    // SceneUnload runs on every scene unload while this manager lives, and resets My_Team to A.
    startUI.TeamListText(ATeam.ToArray(), BTeam.ToArray());
  }


  //Endシーンへ遷移する時に実行
  private void SceneUnload(Scene this_scene)
  {
    //自分のチーム情報を独立に戻す
    Set_Independent();
  }

  //破棄時に予約を解除
  private void OnDestroy()
  {
    // The sceneUnloaded event is static, so unsubscribing here stops it calling into a destroyed
    // manager.
    SceneManager.sceneUnloaded -= SceneUnload;
  }
}
