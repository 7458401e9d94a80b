/*
 * Runs the online match from lobby to result. Start enables message handling, prepares the start
 * UI and jumps straight to GameStart if the room is already in play, as on a rejoin. When every
 * joined player has set the OK property, a countdown starts; GameStart then spawns the local
 * character, shows the current scores, marks the room in play and turns on input for players.
 * GameFinish stops throwing and starts the score count-up, which calls GameEnd with the winner. If
 * the master client leaves, every other client quits to the title.
 */
using System.Collections;
using UnityEngine;
using NAudio;
using UnityEngine.UI;

using Photon.Pun;
using Photon.Realtime;

using ExitGames.Client.Photon;
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;


namespace ThrowingBall
{
    public class ThrowingBallGameAplicationService : MonoBehaviourPunCallbacks
    {

        public static bool Is_NetWork { private get; set; }

        const string CharacterDirectry = "OnlineCharacter/Hero/";
        private void Start()
        {

            PhotonNetwork.IsMessageQueueRunning = true;//ゲームに入りましたので、syncするように

            var StartUI = FindObjectOfType<StartUI>();
            StartUI.Setup();
            // Watchers cannot pick a team, so their select button is hidden.
            if(JoinTypePropatiesExtensions.Get_JoinPropaty(PhotonNetwork.LocalPlayer) == JoinType.Watcher)
            {
                StartUI.SelectButtonActive(false);
            }



            //リジョインによるゲーム開始確認
            if (InGamePropatiesExtensions.Get_InPlayGame(PhotonNetwork.CurrentRoom))
            {
                //各々キャラクタ生成
                FindObjectOfType<StartUI>().StartUISetActive(false);
                GameStart();
            }

        }

        void CountDownStart()
        {
            FindObjectOfType<StartUI>().StartUISetActive(false);
            FindObjectOfType<Countdown>().Run();
        }

        /// <summary>
        /// The member id is the local player's position in its team list, the same rule as
        /// PlayerController.Create_MemberID. For example, the first White player gets 0. It is
        /// passed to the character factory with the model path built from the directory and
        /// MyCharacterModel.
        /// </summary>
        public void GameStart()
        {




            var my_member_id = System.Array.IndexOf(FindObjectOfType<TeamManager>().Get_TeamMembers(PhotonNetwork.LocalPlayer.Get_Team()), PhotonNetwork.LocalPlayer);
            FindObjectOfType<CharacterFactry>().GenerationPlayer(
                CharacterDirectry + MyCharacterModel.Get_Value(), 
                PhotonNetwork.LocalPlayer.Get_Team(),
                my_member_id
                );
            //UI
            FindObjectOfType<Countdown>().SetActiveCanvas(false);

            var scoreManager = FindObjectOfType<ScoreManager>();
            var uiController = FindObjectOfType<UIController>();
            // Scores come from room properties, so a client that rejoins mid-match sees the totals
            // already scored.
            uiController.Set_RedScoreText(scoreManager.Get_TeamScore(TeamType.Red).ToString());
            uiController.Set_WhiteScoreText(scoreManager.Get_TeamScore(TeamType.White).ToString());


            // Marks the room as in play, so any client that runs Start afterwards skips the lobby
            // and calls GameStart directly.
            InGamePropatiesExtensions.Set_InPlayGame(PhotonNetwork.CurrentRoom, true);

            FindObjectOfType<BGMController>().SetBattleBGM();
            FindObjectOfType<TimeCounter>().Setup();
            // Only players get gaze and mouse input. Watchers have both objects disabled.
            if (JoinTypePropatiesExtensions.Get_JoinPropaty(PhotonNetwork.LocalPlayer) == JoinType.Player)
            {
                FindObjectOfType<EyeTrackingButton>().Setup();
                FindObjectOfType<MouseMove.MultiGame_MouseMoveInputManager>().Setup();
            }
            else
            {
                FindObjectOfType<EyeTrackingButton>().gameObject.SetActive(false);
                FindObjectOfType<MouseMove.MultiGame_MouseMoveInputManager>().gameObject.SetActive(false);
            }

            FindObjectOfType<HeartrateController_PlayScene>().Setup();
        }

        public void GameFinish()
        {
           
            FindObjectOfType<UIController>().Set_TimeText(0.ToString());

            FindObjectOfType<BGMController>().SetGameEndBGM();

            // Starts the count-up coroutine, which calls GameEnd with the winner when it finishes.
            FindObjectOfType<ScoreManager>().ResultPoint_Output();

            Donot_Throw(); //キャラクターが投げないようにする.
        }


        /// <summary>
        /// キャラクター投擲不能処理.
        /// </summary>
        void Donot_Throw()
        {
            var internetObjectManager = FindObjectOfType<InternetObjectManager>();

            if (JoinTypePropatiesExtensions.Get_JoinPropaty(PhotonNetwork.LocalPlayer) == JoinType.Player)
            {
                internetObjectManager.Get_Character(PhotonNetwork.LocalPlayer).IsThrowing = false;
            }

            //NPC不能処理(Ownerのみ)
            foreach (var npc in internetObjectManager.Get_NPCCharacters(PhotonNetwork.LocalPlayer))
            {
                npc.IsThrowing = false;
            }
        }

        /// <summary>
        /// Called once the count-up has finished. It plays the end effects, shows the end buttons
        /// and the winner, and fills the result display. Independent as win_team is the tie case.
        /// </summary>
        public void GameEnd(TeamType win_team)
        {

            FindObjectOfType<CrackerController>().Play();

            var uiController = FindObjectOfType<UIController>();
            uiController.SetActive_GameEnd_SystemButton(true);
            uiController.Winner_Display(win_team);


            StartCoroutine(FindObjectOfType<Celebration_Audio>().Play());

            FindObjectOfType<ResultDisplayController>().SetUP();
        }

        /// <summary>
        /// Reacts to any player's property change. When the OK key is among the changed keys, the
        /// countdown starts as soon as the number of OK players equals the number of players who
        /// joined as players; watchers are not counted.
        /// </summary>
        public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {

            foreach (var key in changedProps.Keys)
            {
                if ((string)key == OkPropatiesExtensions.Get_KEY)
                {
                    var counter = FindObjectOfType<JoinTypeCounter>();
                    var okPropatyManager = FindObjectOfType<OKPropatyManager>();

                    var playerCount = counter.Get_Players(JoinType.Player).Length;
                    Player[] okMembers = okPropatyManager.Get_OKPlayers();
                    var okMemberCount = okMembers.Length;
                    Debug.Log(playerCount.ToString() + " , " + okMembers);

                    if (playerCount == okMemberCount)
                    {
                        CountDownStart();
                    }
                }
            }
        }

        /// <summary>
        /// Only the master client leaving sends everyone else back. This client leaves the room,
        /// disconnects and loads the Title scene.
        /// </summary>
        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            if (otherPlayer != PhotonNetwork.MasterClient) return;

            PhotonNetwork.LeaveRoom(true);
            PhotonNetwork.Disconnect();
            FindObjectOfType<SceneTrance>().Trance("Title");
        }

    }
}
