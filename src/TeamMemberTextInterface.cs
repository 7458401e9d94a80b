/*
 * Fills the A and B name slots from a team's player array, showing "YOU" for the local player and
 * each other player's NickName.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class TeamMemberTextInterface : MonoBehaviour
{
  //チーム内メンバー名表示用UI
  [SerializeField]
  private TextMeshProUGUI[] ATeamMemberText;
  [SerializeField]
  private TextMeshProUGUI[] BTeamMemberText;

  //チーム内メンバー名のテキストを作る
  public void Set_TeamMemberNameText(Team.Type teamtype, Player[] teammembers)
  {
    if(teamtype==Team.Type.A)
    {
      // Member i goes into text slot i. More members than slots throws; slots past the member
      // count are cleared.
      for(int i=0;i<teammembers.Length;i++)
      {
        // Compared against PhotonNetwork.LocalPlayer so the viewer sees their own slot labelled
        // rather than their nickname.
        if(teammembers[i]==PhotonNetwork.LocalPlayer)
        {
          ATeamMemberText[i].text="YOU";
        }
        else
        {
          ATeamMemberText[i].text = teammembers[i].NickName;
        }
      }
      for(int i=teammembers.Length;i<ATeamMemberText.Length;i++)
      {
        ATeamMemberText[i].text="";
      }
    }
    else if(teamtype == Team.Type.B)
    {
      // Same fill and clear as team A, against the B slot array.
      for (int i = 0; i < teammembers.Length; i++)
      {
        if (teammembers[i] == PhotonNetwork.LocalPlayer)
        {
          BTeamMemberText[i].text = "YOU";
        }
        else
        {
          BTeamMemberText[i].text = teammembers[i].NickName;
        }
      }
      for (int i = teammembers.Length; i < BTeamMemberText.Length; i++)
      {
        BTeamMemberText[i].text = "";
      }
    }
  }
}
