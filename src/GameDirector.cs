/*
 * Routes UI button clicks by name; EndButton plays the click sound, quits, and disconnects Photon
 * in online play.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class GameDirector : MonoBehaviour
{
    [SerializeField]
    private AudioSource SE;
    public AudioClip click;


    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void OnButtonClicked(Button button)
    {
        // Matching uses the GameObject name, so renaming the scene button silently skips this.
        if (button.name == "EndButton")
        {
            // エンドボタン
            SE.PlayOneShot(click);
            Application.Quit();

            if (TitleUI.network == "Online")
            {
                PhotonNetwork.Disconnect();
            }
        }
    }
}
