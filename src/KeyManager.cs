/*
 * Maps keyboard shortcuts to the UI actions of the active scene and swaps in a software cursor at
 * start. Each frame, Escape is routed by scene name: Game and Tug_of_War open their back warnings,
 * and any other scene quits. In Game, T, R, E and, offline, RightArrow work at any time; in
 * Tug_of_War they work only once TugOfWarManager reports EndGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class KeyManager : MonoBehaviour
{
    [SerializeField]private GameUI gameUI;
    [SerializeField]private GameManager gameManager;
    [SerializeField]private TugOfWarUI tugUI;
    [SerializeField]private TugOfWarManager tugOfWarManager;
    [SerializeField] private Texture2D cursorTexture;
    CursorMode cursorMode = CursorMode.ForceSoftware;
    /// <summary>
    /// The cursor's click point sits 64 pixels right of and 64 pixels below the texture's top-left
    /// corner.
    /// </summary>
    private Vector2 hotSpot = new Vector2(64.0f,64.0f);

    void Start()
    {
        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        { 
            if(SceneManager.GetActiveScene().name == "Game") gameUI.BackButton();
            else if(SceneManager.GetActiveScene().name == "Tug_of_War") tugUI.BackButton();
            else 
            {
                Application.Quit();
                // Online sessions also drop the Photon connection; offline play has none to drop.
                if(TitleUI.network == "Online") PhotonNetwork.Disconnect();
            }
        }

        if(SceneManager.GetActiveScene().name == "Game")
        {
            //ホームへ
            if (Input.GetKeyDown(KeyCode.T)) { gameUI.Title(); }
            //リトライ
            if (Input.GetKeyDown(KeyCode.R)){ gameUI.Retry(); }
            //終了
            if (Input.GetKeyDown(KeyCode.E))
            {
                Application.Quit();
                if(TitleUI.network == "Online") PhotonNetwork.Disconnect();
            }
            //次のステージへ　Offline
            if(TitleUI.network == "Offline")
            {
                if (Input.GetKeyDown(KeyCode.RightArrow)){ gameUI.Next(); }
            }
        }

        if(SceneManager.GetActiveScene().name == "Tug_of_War" && tugOfWarManager.gameMode == "EndGame")
        {
            //ホームへ
            if (Input.GetKeyDown(KeyCode.T)) { tugUI.Title(); }
            //リトライ
            if (Input.GetKeyDown(KeyCode.R)){ tugUI.Retry(); }
            //終了
            if (Input.GetKeyDown(KeyCode.E))
            {
                Application.Quit();
                if(TitleUI.network == "Online") PhotonNetwork.Disconnect();
            }
            //次のステージへ　Offline
            if(TitleUI.network == "Offline")
            {
                // RightArrow advances only while stage is below 5, the same limit
                // TugOfWarUI.Result uses for its Next button.
                if (Input.GetKeyDown(KeyCode.RightArrow) && GameManager.stage < 5){ tugUI.Next(); }
            }
        }
    }
}
