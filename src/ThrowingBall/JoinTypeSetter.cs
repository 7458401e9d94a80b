/*
 * Lobby button handlers that record whether the local user joins as a Player or a Watcher. Each
 * handler keeps the choice locally, publishes it as the Photon join property, passes it to
 * TitleUIController, and refreshes the room-select buttons.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using UnityEngine;
using ThrowingBall;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall
{
    /// <summary>
    /// ロビー画面で選択したPlayerTypeを設定する
    /// シーン内に配置   
    /// </summary>
    public class JoinTypeSetter : MonoBehaviour
    {
        /// <summary>
        /// Holds enum value 0 until either button handler runs.
        /// </summary>
        private JoinType this_JoinType;
        public JoinType This_JoinType
        {
            get { return this_JoinType; }
        }

        public void Set_PlayerType()
        {
            this_JoinType = JoinType.Player;
            PhotonNetwork.LocalPlayer.Set_JoinPropaty(JoinType.Player);
            // Needs a TitleUIController in the scene, otherwise both lookups return null and
            // throw.
            FindObjectOfType<TitleUIController>().Set_JoinType(JoinType.Player);
            FindObjectOfType<TitleUIController>().Update_RoomSelectButtons();
        }

        public void Set_WhatcerType()
        {
            this_JoinType = JoinType.Watcher;
            PhotonNetwork.LocalPlayer.Set_JoinPropaty(JoinType.Watcher);
            FindObjectOfType<TitleUIController>().Set_JoinType(JoinType.Watcher);
            FindObjectOfType<TitleUIController>().Update_RoomSelectButtons();
        }
    } 
}
