/*
 * Stores the match time limit as a float custom property of the current Photon room.
 */
using ExitGames.Client.Photon;

using Photon.Pun;
using Photon.Realtime;

using UnityEngine;

public static class TimeLimitExtensions
{
    public const string KeyTimeLimite = "TIME_LIMITE";
    const float base_Time = 60f;

    public static float Get_TimeLimit()
    {
        object value = PhotonNetwork.CurrentRoom.CustomProperties[KeyTimeLimite];
        // A missing or non-float value reads as 60 seconds; CurrentRoom is used directly, so a
        // room must already be joined.
        return value is float ? (float)value : base_Time;
    }

    public static void Set_TimeLimit(float value)
    {
        var hashtable = new Hashtable();
        hashtable[KeyTimeLimite] = value;
        PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);
    }
}
