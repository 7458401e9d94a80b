/*
 * Writes a status line into one TextMeshPro label. Set_ComText puts "COM : " before the given
 * name, and NotFoundCOM shows a fixed not-found message instead.
 */
using TMPro;
using UnityEngine;

public class COM_Desplay : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI COM_Text = default;
    const string str_NotFoundCom = "COM : Not Found";
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void Set_ComText(string com_str)
    {
        COM_Text.text = "COM : " + com_str;
    }
    public void NotFoundCOM()
    {
        COM_Text.text = str_NotFoundCom;
    }
}
