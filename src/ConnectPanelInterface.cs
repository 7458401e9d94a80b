/*
 * Shows or hides a connection panel with a status label and closes it once Photon reports a
 * connection. Showing the panel resets the label to "Wait...", so any failure text must be set
 * after the panel is shown.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class ConnectPanelInterface : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private GameObject InConectPanel;

    [SerializeField]
    private TextMeshProUGUI text_InConect;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void OnConnected()
    {
        // Photon invokes this callback when the client connects, so the panel closes without any
        // other caller having to hide it.
        Display_InConectPanel(false);
    }

    public void Display_InConectPanel(bool is_display)
    {
        InConectPanel.SetActive(is_display);
        if(is_display)
        {
            SetText_Wait();
        }
    }

    public void SetText_Wait()
    {
        text_InConect.text = "Wait...";
    }
    public void SetText_NoConect()
    {
        text_InConect.text = "Cannot connect to Network.";
    }

}
