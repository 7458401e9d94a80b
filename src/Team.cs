/*
 * Holds one side's type (A or B) and the player array it was built with; TeamManager rebuilds new
 * instances instead of changing them.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

//チーム情報
public class Team
{
  public enum Type
  {
    A,
    B
  }

  private Team.Type team_Type;

  private Player[] Member;

  //チームの種類取得
  public Type Get_Type()
  {
    return team_Type;
  }

  //参加してるメンバー取得
  public Player[] Get_TeamMember()
  {
    return Member;
  }


  public Team(Team.Type team_type, Player[] member)
  {
    if (member == null)
    {
      Debug.LogError("Member is null");
    }

    this.team_Type = team_type;
    this.Member = member;
  }
}
