/*
 * Fills one result row with the name, points over pushes and hit rate, and tints all three texts
 * alike.
 */
using UnityEngine;
using TMPro;


public class Player_ResultDisplay : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI text_PlayerName;
    [SerializeField]
    TextMeshProUGUI text_PointCount_PushCount;
    [SerializeField]
    TextMeshProUGUI text_Rate;

    public void SetValue(string playername, int point, int push) {
        text_PlayerName.text = playername;
        text_PointCount_PushCount.text = string.Format("{0} / {1}", point, push);
        // Zero pushes shows 0.0 instead of dividing by zero; 3 points from 4 pushes gives 75.0.
        text_Rate.text = (push == 0)? (0).ToString("f1"):((float)point / (float)push * 100).ToString("f1");
    }

    public void SetColor(Color color) {
        text_PlayerName.color = color;
        text_PointCount_PushCount.color = color;
        text_Rate.color = color;
    }
}
