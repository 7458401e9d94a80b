/*
 * Shows the step count as a "Steps" line followed by the given value.
 */
using UnityEngine;
using TMPro;

public class StepDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI Text_StepNumber;

    // 表示の書き換え
    public void DisplayUpdate(string display_str)
    {
        Text_StepNumber.text = $"Steps\n";
        Text_StepNumber.text += display_str;
    }
}
