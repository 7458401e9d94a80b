/*
 * Updates the labels of a red-versus-white game: running scores, time, final points and the
 * winner. Score texts get a " (pt)" suffix. Result labels start empty in Start and are enabled
 * when a team's final point is set. Winner_Display enables the winner label, hides the
 * eye-tracking push button and writes a coloured rich-text message for the winning team or a draw.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI RedScoreText = default;
    [SerializeField]
    TextMeshProUGUI WhiteScoreText = default;
    [SerializeField]
    TextMeshProUGUI text_Time = default;

    [SerializeField]
    TextMeshProUGUI text_ResultRedPoint = default;
    [SerializeField]
    TextMeshProUGUI text_ResultWhitePoint = default;
    [SerializeField]
    Button[] Buttons_GameEndSystem = default;
    [SerializeField]
    TextMeshProUGUI text_Winner = default;

    [SerializeField]
    Button eytracking_PushButton = default;

    private void Start()
    {
        text_ResultRedPoint.text = "";
        text_ResultWhitePoint.text = "";
    }
    public void Set_RedScoreText(string score)
    {
        RedScoreText.text = score + " (pt)";
    }
    public void Set_WhiteScoreText(string score)
    {
        WhiteScoreText.text = score + " (pt)";
    }
    public void Set_TimeText(string time)
    {
        text_Time.text = time;
    }

    /// <summary>
    /// Only Red and White are handled. Any other TeamType leaves both result labels unchanged.
    /// </summary>
    public void Set_ResultScore(string point, ThrowingBall.TeamType teamType)
    {
        switch (teamType)
        {
            case ThrowingBall.TeamType.Red:
                text_ResultRedPoint.enabled = true;
                text_ResultRedPoint.text = point;
                break;
            case ThrowingBall.TeamType.White:
                text_ResultWhitePoint.enabled = true;
                text_ResultWhitePoint.text = point;
                break;
        }
    }
    /// <summary>
    /// Shows or hides all end-of-game buttons together.
    /// </summary>
    public void SetActive_GameEnd_SystemButton(bool is_active)
    {
        foreach (Button button in Buttons_GameEndSystem)
        {
            button.gameObject.SetActive(is_active);
        }
    }
    public void Winner_Display(ThrowingBall.TeamType team)
    {
        text_Winner.enabled = true;
        eytracking_PushButton.gameObject.SetActive(false);


        switch (team)
        {
            case ThrowingBall.TeamType.Red:
                // TextMeshPro rich-text color tags colour the team name and the word "win"
                // separately. Red gets a red name and white gets a white name, with yellow win
                // text. Independent shows the draw text.
                text_Winner.text = $"<color=#ff0000>赤チーム</color> <color=#ffff00>勝利!!</color>";
                break;
            case ThrowingBall.TeamType.White:
                text_Winner.text = $"<color=#ffffff>白チーム</color> <color=#ffff00>勝利!!</color>";
                break;
            case ThrowingBall.TeamType.Independent:
                text_Winner.text = $"引き分け！！";
                break;
        }
    }
}
