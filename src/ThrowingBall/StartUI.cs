using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using TMPro;

namespace ThrowingBall
{
    /// <summary>
    /// 試合開始前のUI(チーム選択・OKボタン)
    /// </summary>
    public class StartUI : MonoBehaviour
    {
        [SerializeField]
        private Canvas startCanvas;

        /// <summary>
        /// 赤・白・OKボタン
        /// </summary>
        [SerializeField]
        private GameObject[] selectButtons;

        [SerializeField]
        private Button button_OK;

        [SerializeField]
        private TextMeshProUGUI text_State;

        public void Setup()
        {
            StartUISetActive(true);
        }

        /// <summary>
        /// Hidden for watchers, who never become OK.
        /// </summary>
        public void SelectButtonActive(bool is_active)
        {
            foreach (GameObject button in selectButtons)
            {
                button.SetActive(is_active);
            }
        }

        public void StartUISetActive(bool is_active)
        {
            startCanvas.enabled = is_active;
        }

        /// <summary>
        /// OKボタン: 準備完了を送る(一度だけ)
        /// </summary>
        public void ReadyOK()
        {
            // No team, or a team of more than 3, has no slot for this player.
            TeamType team = PhotonNetwork.LocalPlayer.Get_Team();
            if (team == TeamType.Independent || FindObjectOfType<TeamManager>().IsTeamMemberOver(team))
            {
                text_State.text = "チームを選んでください";
                return;
            }
            button_OK.interactable = false;
            text_State.text = "";
            PhotonNetwork.LocalPlayer.Set_IsOK(true);
        }
    }
}
