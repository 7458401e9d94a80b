using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

/// <summary>
/// Confirmation dialog for going back to the title scene.
/// </summary>
public class BackWarning : MonoBehaviourPunCallbacks
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void No() {
        // Restores normal time, so the dialog is expected to be opened with the game paused.
        Time.timeScale = 1;
        gameObject.SetActive(false);

        
    }

    public void Yes() {

        Time.timeScale = 1;

         if (TitleUI.network == "Online")
        {

            // Online play leaves the room and disconnects before loading Title.
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect(); //オンラインから切断

            SceneManager.LoadScene("Title");
        }
        else if(TitleUI.network == "Offline")
        {
            SceneManager.LoadScene("Title");
        }
    }



}
