/*
 * Stores a start time as a room custom property. Set_StartTime writes a float, and Get_StartTime
 * reads it back as an int. The methods are static and take the room as an argument, not as
 * extension methods.
 */
using ExitGames.Client.Photon;
using Photon.Realtime;
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;


namespace ThrowingBall
{
    public class StartTimePropatiesExtensions
    {
        const string key = "StartTime";

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest whole number, with halves going to the even
        /// number: 12.6 gives 13 and 12.5 gives 12. A missing key is null, which converts to 0.
        /// </summary>
        public static int Get_StartTime(Room room)
        {
            return System.Convert.ToInt32(room.CustomProperties[key]);
        }

        public static void Set_StartTime(Room room, float value)
        {
            Hashtable customs = new Hashtable() { { key, value } };
            room.SetCustomProperties(customs);
        }

        public static string KEY => key;
    }
}
