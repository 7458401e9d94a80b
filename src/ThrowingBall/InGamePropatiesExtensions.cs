/*
 * Stores whether a match is running as a boolean room custom property. GameStart sets it, and
 * Start reads it so a client that rejoins during a match goes straight into the game.
 */
using ExitGames.Client.Photon;
using Photon.Realtime;
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;


namespace ThrowingBall
{
    public static class InGamePropatiesExtensions
    {
        const string key = "InPlayGame";

        /// <summary>
        /// Returns false when the key is missing or holds anything other than a bool, so a fresh
        /// room counts as not in play.
        /// </summary>
        public static bool Get_InPlayGame(this RoomInfo roomInfo)
        {
            bool is_inPlayGame;
            if(roomInfo.CustomProperties[key] is bool)
            {
                is_inPlayGame = (bool)roomInfo.CustomProperties[key];
            }
            else
            {
                return false;
            }

            return is_inPlayGame;

        }

        /// <summary>
        /// Sends only this key through Room.SetCustomProperties, which shares it with the room and
        /// leaves other room properties as they are.
        /// </summary>
        public static void Set_InPlayGame(this Room room, bool value)
        {
            Hashtable customs = new Hashtable() { { key, value } };
            room.SetCustomProperties(customs);
        }


        public static string KEY => key;
    }
}
