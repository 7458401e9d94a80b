using UnityEngine;
using ThrowingBall;

/// <summary>
/// ソロゲームのリザルト表示
/// 各スコアを、そのチームのテーブルのMemberID番目の行に表示する
/// </summary>
public class SoloResultDisplayController : MonoBehaviour
{
    /// <summary>
    /// 赤チーム結果表示テーブル
    /// </summary>
    [SerializeField]
    private GameObject Red_ResultTable;

    /// <summary>
    /// 白チーム結果表示テーブル
    /// </summary>
    [SerializeField]
    private GameObject White_ResultTable;

    public void SetUp(ScoreManager_Solo.Score[] scores)
    {
        // The tables must be active before GetComponentsInChildren, which skips inactive objects.
        Red_ResultTable.SetActive(true);
        White_ResultTable.SetActive(true);

        Player_ResultDisplay[] red_PlayerDisplays = Red_ResultTable.GetComponentsInChildren<Player_ResultDisplay>();
        Player_ResultDisplay[] white_PlayerDisplays = White_ResultTable.GetComponentsInChildren<Player_ResultDisplay>();

        // The name comes from the character with the same team and member id.
        foreach (ThisCharacterPropaty character in FindObjectsOfType<ThisCharacterPropaty>())
        {
            foreach (ScoreManager_Solo.Score score in scores)
            {
                if (score.This_Team != character.This_Team || score.MemberID != character.MemberID) continue;

                Player_ResultDisplay display = (score.This_Team == TeamType.Red) ? red_PlayerDisplays[score.MemberID] : white_PlayerDisplays[score.MemberID];
                display.SetValue(character.CharacterName, score.Value, score.Push);

                //自身であれば色をつける
                if (character.GetComponent<Character_Solo>() != null)
                {
                    display.SetColor(Color.yellow);
                }
            }
        }
    }
}
