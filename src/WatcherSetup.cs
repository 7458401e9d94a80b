/*
 * Sets up the screen for a local player whose "Player_Propaty" is "Watcher" and ignores anyone
 * else. In either game scene, if InGamePropatySetter reports a match already running, the start
 * and countdown canvases are hidden and GameUI's count begins. Otherwise, only the tug-of-war
 * scene shows the watcher start view; the race scene leaves its UI as it is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;

public class WatcherSetup : MonoBehaviour
{
    [SerializeField]
    private Canvas StartCanvas;
    [SerializeField]
    private Canvas Countdown_Canvas;

    private const string player_Propaty = "Player_Propaty";
    private InGamePropatySetter gamePropaty;

    // Start is called before the first frame update
    private void Start()
    {
        if (GetPlayerPropaty(PhotonNetwork.LocalPlayer) != "Watcher")
        {
            return;
        }

        Debug.Log(TitleUI.team);
        Setup();
    }

    // Update is called once per frame
    private void Update()
    {

    }

    private void Setup()
    {
        string scene_name = SceneManager.GetActiveScene().name;

        // 徒競走
        if (scene_name == "Game")
        {
            gamePropaty = FindObjectOfType<InGamePropatySetter>();
            // A watcher who joins the race before play has begun keeps the normal start UI.
            if (!gamePropaty.Get_IsInGame())
            {
                return;
            }

            StartCanvas.enabled = false;
            Countdown_Canvas.enabled = false;
            FindObjectOfType<GameUI>().CountStart();
        }

        // 綱引き
        else if (scene_name == "Tug_of_War")
        {
            gamePropaty = FindObjectOfType<InGamePropatySetter>();
            if (gamePropaty.Get_IsInGame())
            {
                StartCanvas.enabled = false;
                Countdown_Canvas.enabled = false;
                FindObjectOfType<GameUI>().CountStart();
                return;
            }

            // No match is running yet, so the start canvas switches to its watcher display.
            StartCanvas.GetComponent<GameStartUI>().Display_TugOfWarWatcher();
        }
    }

    private string GetPlayerPropaty(Player player)
    {
        // Missing or non-string values yield "", which never equals "Watcher".
        string propaty = player.CustomProperties[player_Propaty] as string;

        if (propaty != null)
        {
            return propaty;
        }
        return "";
    }
}
