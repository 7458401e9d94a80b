/*
 * Handles the on-screen push button in both the race ("Game") and tug-of-war scenes. Moving the
 * pointer over the button fires its onClick, which is wired to PushClick. During "InGame",
 * PushClick dims the button, plays the run sound and moves the character. In tug-of-war it also
 * counts the push. Online, it broadcasts the count and a rope move over Photon RPCs, with the
 * direction set by the local player's team.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class PushButtonCon : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler
{
    [SerializeField] private GameManager gameManager = default;
    [SerializeField] private TugOfWarManager tugOfWarManager = default;

    [SerializeField] private TugOfWarUI tugOfWarUI = default;
    [SerializeField] private Image btnImage = default;
    [SerializeField] private Button btn = default;

    private TeamManager teamManager;
    public GameObject character;

    private AudioSource SE;
    public AudioClip run;

    /// <summary>
    /// Set on pointer enter and cleared on exit, so one hover fires at most one click.
    /// </summary>
    private bool mouseOver = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!mouseOver)
        {
            mouseOver = true;
            // Hovering triggers the click; no press is needed.
            btn.onClick.Invoke();
        }
        else
        {
            //通常時の色
            btnImage.color = new Color(1f, 1f, 1f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
        //通常時の色
        btnImage.color = new Color(1f, 1f, 1f);
    }

    // Start is called before the first frame update
    void Start()
    {
        // The button is hidden for any client without playerFlag.
        if (!TitleUI.playerFlag)
        {
            this.gameObject.SetActive(false);
        }

        teamManager = FindObjectOfType<TeamManager>();
        SE = GameObject.Find("SE").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {
            if (tugOfWarManager.gameMode == "EndGame")
            {
                // The button is removed once the tug-of-war match ends.
                this.gameObject.SetActive(false);
            }
        }

    }

    public void PushClick()
    {

        if (SceneManager.GetActiveScene().name == "Game")
        {
            if (gameManager.gameMode == "InGame")
            {
                character.GetComponent<CharacterCon>().StartCoroutine("FootRaceMove");
                // Dimmed to grey (100/255) to show the press; pointer exit restores white.
                btnImage.color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
                SE.PlayOneShot(run);
            }
        }

        if (SceneManager.GetActiveScene().name == "Tug_of_War")
        {

            if (tugOfWarManager.gameMode == "InGame")
            {
                btnImage.color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
                SE.PlayOneShot(run);


                if (TitleUI.network == "Online")
                {
                    character.GetComponent<CharacterCon>().pushNum += 1;

                    // The team name string from TeamManager is parsed into Team.Type, so it must
                    // match an enum member name exactly.
                    Team.Type this_PlayerTeam = (Team.Type)System.Enum.Parse(typeof(Team.Type), teamManager.Get_JoinTeam(Photon.Pun.PhotonNetwork.LocalPlayer));
                    // Every client's UI receives this player's new push total together with their
                    // team.
                    tugOfWarUI._photonView.RPC(nameof(tugOfWarUI.PushNumText),
                        RpcTarget.All,
                        character.GetComponent<CharacterCon>().pushNum,
                        Photon.Pun.PhotonNetwork.LocalPlayer,
                        this_PlayerTeam);

                    //A:マイナス
                    if (teamManager.Get_JoinTeam(Photon.Pun.PhotonNetwork.LocalPlayer) == "A")
                    {
                        // Team A pulls toward negative: the character steps -3, and the rope moves
                        // -2 on all clients.
                        character.GetComponent<CharacterCon>().StartCoroutine("TugOgWarMove", -3);
                        tugOfWarManager.photonView.RPC("Move", RpcTarget.All, -2f);
                    }
                    //B:プラス
                    else if (teamManager.Get_JoinTeam(Photon.Pun.PhotonNetwork.LocalPlayer) == "B")
                    {
                        // Team B mirrors team A with +3 and +2.
                        character.GetComponent<CharacterCon>().StartCoroutine("TugOgWarMove", 3);
                        tugOfWarManager.photonView.RPC("Move", RpcTarget.All, 2f);
                    }

                }
                else if (TitleUI.network == "Offline")
                {
                    CharacterCon CharacterCon = character.GetComponent<CharacterCon>();
                    CharacterCon.pushNum += 1;
                    tugOfWarUI.PushNumText(CharacterCon.pushNum);
                    // Offline play always uses team A's direction, and the rope moves locally
                    // through a coroutine instead of an RPC.
                    character.GetComponent<CharacterCon>().StartCoroutine("TugOgWarMove", -3);
                    tugOfWarManager.StartCoroutine("Move", -2);
                }

            }
        }

    }
}
