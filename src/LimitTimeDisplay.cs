/*
 * Writes a limit string to two labels, e.g. "180" becomes "Limit Time" above "180", and "Limit:
 * 180(s)".
 */
using UnityEngine;
using TMPro;

public class LimitTimeDisplay : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI Text_LimitTime;
    [SerializeField] private TextMeshProUGUI Text_LimitTime_Resident;

    public void DisplayUpdate(string display_str) {
        Debug.Log(Text_LimitTime); 
        Text_LimitTime.text = "Limit Time\n";
        Text_LimitTime.text += display_str;
        Text_LimitTime_Resident.text = "Limit: " + display_str + "(s)";
    }
}
