/*
 * Button handlers for returning to the title or quitting, in offline and online play. Each request
 * handler checks whether a game is running: offline by SoloGameApplicationService.IsGameStart,
 * online by the room's in-play property. If none is running it acts at once. Otherwise it shows a
 * Yes/No dialog through DialogCanvasController, where Yes runs the action, No closes the canvas,
 * and both play the button sound. The online actions leave the Photon room before changing scene
 * or quitting.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Photon.Pun;
using Photon.Realtime;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;
using ThrowingBall;

namespace ThrowingBall
{
    /// <summary>
    /// オフライン画面に配置されているUIボタンをクリックしたときに実行されるメソッド
    /// </summary>
    public class SystemCommand : MonoBehaviour
    {
        private DialogCanvasController dialogCanvas;

        [SerializeField]
        private AudioSource ButtonSE;

        void Start()
        {
            // Cached in Start, and the request handlers depend on it when they build a dialog.
            dialogCanvas = FindObjectOfType<DialogCanvasController>();
        }

        public void Offline_ReturnTitleRequest()
        {
            var game_systems = FindObjectOfType<SoloGameApplicationService>();
            bool isGameStart = game_systems.IsGameStart;
            // Outside a running game no confirmation is asked.
            if (isGameStart == false)
            {
                Offline_ReturnTitle();
                return;
            }

            string title = "タイトルに戻りますか？";
            string okAnser = "戻る";
            string noAnser = "キャンセル";

            // The dialog reuses the canvas's shared Yes and No buttons, so the listeners below are
            // attached to those same buttons.
            var dialog = new YesNoDialog(title, dialogCanvas.YesButton, dialogCanvas.NoButton, okAnser, noAnser);
            dialogCanvas.Set_Dialog(dialog);

            dialog.YesButton.onClick.AddListener(() =>
            {
                Offline_ReturnTitle();
                ButtonSE.Play();
            });
            dialog.NoButton.onClick.AddListener(() =>
            {
                dialogCanvas.CloseCanvas();
                ButtonSE.Play();
            });

        }

        public void Offline_ReturnTitle()
        {
            var traner = FindObjectOfType<SceneTrance>();
            // Moves to the scene named "Title" through SceneTrance.
            traner.Trance("Title");
            ButtonSE.Play();
        }

        /// <summary>
        /// ゲーム中にタイトルに戻る場合にはDialogを表示し確認をとる
        /// </summary>
        public void Online_ReturnTitleRequest()
        {
            
            // Reads the in-play flag stored as a room property.
            bool isInGame = PhotonNetwork.CurrentRoom.Get_InPlayGame();
            if (isInGame == false)
            {
                Online_ReturnTitle();
                return;
            }

            string title = "タイトルに戻りますか？";
            string okAnser = "戻る";
            string noAnser = "キャンセル";

            var dialog = new YesNoDialog(title, dialogCanvas.YesButton, dialogCanvas.NoButton, okAnser, noAnser);
            dialogCanvas.Set_Dialog(dialog);

            dialog.YesButton.onClick.AddListener(() =>
            {
                Online_ReturnTitle();
                ButtonSE.Play();
            });
            dialog.NoButton.onClick.AddListener(() =>
            {
                dialogCanvas.CloseCanvas();
                ButtonSE.Play();
            });
        }

        /// <summary>
        /// メソッド内部で直接ルームを抜けてタイトル画面に移行する
        /// </summary>
        private void Online_ReturnTitle()
        {
            var photonmanager = FindObjectOfType<PhotonSystemManager>();
            // Leaves the room before changing scene, so the user is not kept in the match.
            photonmanager.Leave_GameRoom();
           
            var traner = FindObjectOfType<SceneTrance>();
            traner.Trance("Title");
            ButtonSE.Play();
        }

        /// <summary>
        /// オフラインゲーム手動でゲーム終了を行う際にはダイアログを表示する
        /// </summary>
        public void Offline_ExitRequest()
        {
            var game_systems = FindObjectOfType<SoloGameApplicationService>();
            bool isGameStart = game_systems.IsGameStart;
            if (isGameStart == false)
            {
                Offline_Exit();
                return;
            }

            string title = "ゲームを終了しますか？";
            string okAnser = "終了";
            string noAnser = "キャンセル";

            var dialog = new YesNoDialog(title, dialogCanvas.YesButton, dialogCanvas.NoButton, okAnser, noAnser);
            dialogCanvas.Set_Dialog(dialog);

            dialog.YesButton.onClick.AddListener(() =>
            {
                Offline_Exit();
                ButtonSE.Play();
            });
            dialog.NoButton.onClick.AddListener(() =>
            {
                dialogCanvas.CloseCanvas();
                ButtonSE.Play();
            });

        }

        private void Offline_Exit()
        {
            var traner = FindObjectOfType<SceneTrance>();
            // Offline play has no room, so the game ends straight away.
            traner.ExitGame();
        }

        /// <summary>
        /// オンラインでのゲーム中にはDialogを表示し確認をとる
        /// </summary>
        public void Online_ExitRequest()
        {
            bool isInGame = PhotonNetwork.CurrentRoom.Get_InPlayGame();
            if (isInGame == false)
            {
                Online_Exit();
                return;
            }

            string title = "ゲームを終了しますか？";
            string okAnser = "終了";
            string noAnser = "キャンセル";

            var dialog = new YesNoDialog(title, dialogCanvas.YesButton, dialogCanvas.NoButton, okAnser, noAnser);
            dialogCanvas.Set_Dialog(dialog);

            dialog.YesButton.onClick.AddListener(() =>
            {
                Online_Exit();
                ButtonSE.Play();
            });
            dialog.NoButton.onClick.AddListener(() =>
            {
                dialogCanvas.CloseCanvas();
                ButtonSE.Play();
            });
        }

        private void Online_Exit()
        {
            var photonmanager = FindObjectOfType<PhotonSystemManager>();
            // Leaves the room first, as Online_ReturnTitle does, before the game exits.
            photonmanager.Leave_GameRoom();

            var traner = FindObjectOfType<SceneTrance>();
            traner.ExitGame();
        }
    }
}
