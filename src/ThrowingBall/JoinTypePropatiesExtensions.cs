/*
 * Extension methods that store a player's JoinType as an int in Photon custom properties under one
 * fixed key, and read it back as the enum.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using UnityEngine;
using ThrowingBall;
using System;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

namespace ThrowingBall
{
    public static class JoinTypePropatiesExtensions
    {
        /// <summary>
        /// プレイヤーのプロパティであるJoinPropatyのキーを定数で定義
        /// </summary>
        private const string JoinPropaty_Key = "JoinPropaty";

        /// <summary>
        /// Exposes the key so other code can look up or watch this property.
        /// </summary>
        public static string Get_KEY
        {
            get { return JoinPropaty_Key; }
        }

        public static JoinType Get_JoinPropaty(this Player player)
        {
            // A missing key, or a value that is not an int, falls back to 0, the enum member with
            // value 0.
            return (JoinType)Enum.ToObject(typeof(JoinType), (player.CustomProperties[JoinPropaty_Key] is int ? (int)player.CustomProperties[JoinPropaty_Key] : 0));
        }

        public static void Set_JoinPropaty(this Player player,JoinType joinType)
        {
            PhotonHashTable table = new PhotonHashTable();
            table[JoinPropaty_Key] = (int)joinType;
            // Sends only this key, so the player's other custom properties are left unchanged.
            player.SetCustomProperties(table, null, null);
        }
    } 
}
