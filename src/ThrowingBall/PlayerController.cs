/*
 * Drives one networked character. Setup runs as an RPC: it wires up the camera and components,
 * asks every client to choose the ball prefab, and on the owner assigns a member id, shares it
 * with ThisCharacterPropaty and registers it with ScoreManager. The owner's Update turns key,
 * joystick or mouse input into Run, as can the gaze button and the heart-rate hook. Run sends
 * three RPCs, for the throw animation, the ball launch with a random force and the press counter,
 * so every client plays the throw and builds the ball locally. Update allows at most 11 presses
 * per one-second window, and IsThrowing false stops all throws.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using TMPro;


namespace ThrowingBall
{
    [RequireComponent(typeof(ThisCharacterPropaty))]
    public class PlayerController : MonoBehaviourPunCallbacks
    {

        /// <summary>
        /// Set to false by Donot_Throw when the game finishes. Run checks it, so every throw source
        /// stops together.
        /// </summary>
        public bool IsThrowing { private get; set; } = true;

        private BallThrow ballThrow;
        private Animator animator;
        private ThisCharacterPropaty characterPropaty;
        private EyeTrackingButton trackingButton;


        private const string str_RedBallName = "Prefab/ThrowingBall_Red";
        private const string str_WhiteBallName = "Prefab/ThrowingBall_White";

        private const string throwTriggerName = "Throw";

        /// <summary>
        /// Range for the random horizontal throw force. Setup fills it, and Run draws from it.
        /// </summary>
        float x_MaxValue;
        float x_MinValue;
        const float y_Value = 500.0f;


        [SerializeField]
        TextMeshProUGUI characterName;
        [SerializeField]
        TextMeshProUGUI counter_Text;

        [SerializeField]
        Camera characterCamera;

       /// <summary>
       /// delta measures the current one-second window, and pushCounter counts presses in it.
       /// AddCounter raises pushCounter, and Update clears both when the window ends.
       /// </summary>
       float delta;
       const float reset_Span = 1.0f;
       int pushCounter;
       PushCountClass pushCount;

        private void Start()
        {


        }


        /// <summary>
        /// Called as an RPC, so it runs for this character on every client. Only the owner moves
        /// the main camera to this character; the other clients hide its camera. The components
        /// fetched here must be in place before Run or any of the RPCs below are used.
        /// </summary>
        [PunRPC]
        public void Setup(float x_maxforce,float x_minforce,TeamType team,string character_name)
        {
            if (photonView.IsMine)
            {
                ChangeMainCamera();
            }
            else
            {
                characterCamera.gameObject.SetActive(false);
            }
           
            ballThrow = GetComponent<BallThrow>();
            animator = GetComponent<Animator>();
            characterPropaty = GetComponent<ThisCharacterPropaty>();
            x_MaxValue = x_maxforce;
            x_MinValue = x_minforce;

            //ボール生成のセットアップ処理を実行させる.
            switch (team)
            {
                case TeamType.Red:
                    // The SetUp RPC goes to every client, so each one chooses the same ball prefab
                    // for this character. Teams other than Red or White send nothing, so no prefab
                    // is chosen.
                    photonView.RPC("SetUp", RpcTarget.All,team);
                    break;
                case TeamType.White:
                    photonView.RPC("SetUp", RpcTarget.All,team);
                    break;

            }


            //生成された各々は初期情報をシェアする.
            if (photonView.IsMine)
            {
                // The member id is this player's position in its team list. That position sets
                // which room score key the player writes to.
                int id = Create_MemberID();
                // These arguments match the parameter list of ThisCharacterPropaty.Setup, so every
                // client records this character's team, id, name and player type.
                photonView.RPC("Setup", RpcTarget.All,team,id, character_name, ThisCharacterPropaty.PlayerType.Player);

                //ScoreManagerに情報を送る.
                FindObjectOfType<ScoreManager>().Add_ScoreList(team, id);
            }


            trackingButton = FindObjectOfType<EyeTrackingButton>();

            characterName.text = character_name;
            if (photonView.IsMine) characterName.color = Color.yellow;
            // Flipping x to -1 mirrors the labels; Update turns the counter label's parent toward
            // the camera.
            characterName.transform.localScale = new Vector3(-1, 1, 1);
            counter_Text.transform.localScale = new Vector3(-1, 1, 1);

            // The counter label starts at 0 and shows the press total as "(n)".
            pushCount = new PushCountClass(counter_Text, 0);


        }

        /// <summary>
        /// Takes the Main Camera tag and the active state from the scene camera, so Camera.main now
        /// returns this character's camera.
        /// </summary>
        private void ChangeMainCamera()
        {
            Camera main_camera = Camera.main;
            main_camera.tag = "Untagged";
            main_camera.gameObject.SetActive(false);
            characterCamera.tag = "MainCamera";
        }

        void Update()
        {
            // Runs on every client, so each character's label turns to face that client's own
            // camera.
            counter_Text.transform.parent.LookAt(Camera.main.transform);

            if (!photonView.IsMine) return;

            delta += Time.deltaTime;
            // Once a full second has built up, the window restarts and pushCounter goes back to 0.
            if(delta >= reset_Span)
            {
                delta = 0.0f;
                pushCounter = 0;
            }

            // pushCounter must be greater than 10 to block, so 11 presses are accepted in a
            // window. The 12th press is ignored until delta reaches 1 second again.
            if (pushCounter > 10) return;


            if (InputButton())
            {
                Run();
                trackingButton.PlayEffect();
            }


        }

        /// <summary>
        /// Does nothing once IsThrowing is false. The animation and launch RPCs go through the
        /// server, so every client, the sender included, gets them in the same order. AddCounter
        /// runs locally at once, so the Update limit sees each press straight away.
        /// </summary>
        public void Run()
        {
            if (!IsThrowing)
            {
                return;
            }
            photonView.RPC("AnimationStart", RpcTarget.AllViaServer);
            // Random.Range with floats can return any value from min to max. For example, min 200
            // and max 400 can give 315.7 as the horizontal force.
            photonView.RPC("Action", RpcTarget.AllViaServer, Random.Range(x_MinValue,x_MaxValue));
            photonView.RPC("AddCounter", RpcTarget.All, 1);
        }

        /// <summary>
        /// Keeps a running total of presses and writes it to the counter label on each change.
        /// </summary>
        public class PushCountClass
        {
            TextMeshProUGUI text_CountText;
            int Count;
            public PushCountClass(TextMeshProUGUI text_push_count,int init_count)
            {
                text_CountText = text_push_count;
                Count = init_count;
            }

            public void Add_Count(int add_value)
            {
                Count += add_value;
                text_CountText.text = "(" + Count.ToString() + ")";
            }

        }


        /// <summary>
        /// Runs on every client. It raises the one-second press count, the shown total and the push
        /// count on ThisCharacterPropaty, which always rises by 1 whatever delta_count is.
        /// </summary>
        [PunRPC]
        private void AddCounter(int delta_count)
        {
            pushCounter += delta_count;
            pushCount.Add_Count(delta_count);
            characterPropaty.AddPushCount(1);
        }

        [PunRPC]
        public void AnimationStart()
        {
            animator.SetTrigger(throwTriggerName);
        }


        /// <summary>
        /// Runs on every client, and each client creates its own ball with the team and member id
        /// stored on ThisCharacterPropaty.
        /// </summary>
        [PunRPC]
        public void Action(float x_force)
        {
            ballThrow.Throw(x_force, characterPropaty.This_Team, characterPropaty.MemberID);

        }

        [PunRPC]
        public void SetFaceToFace(Vector3 target_point)
        {
            gameObject.transform.LookAt(target_point);
        }

        /// <summary>
        /// Gives the index of this view's controller among the local player's team members, in
        /// PhotonNetwork.PlayerList order. For example, the second Red player in the list gets 1. A
        /// controller not in that list gets -1.
        /// </summary>
        private int Create_MemberID()
        {


            int get_id = System.Array.IndexOf(FindObjectOfType<TeamManager>().Get_TeamMembers(PhotonNetwork.LocalPlayer.Get_Team()), photonView.Controller);
            Debug.Log(get_id);
            return get_id;
        }

        /// <summary>
        /// Space, the "Joystick" button and the left mouse button each count only on the frame they
        /// go down.
        /// </summary>
        bool InputButton()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                return true;
            }
            else if (Input.GetButtonDown("Joystick"))
            {
                return true;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                return true;
            }

            return false;
        }

    }
}
