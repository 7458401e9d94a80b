/*
 * Reads and writes the "StartTime" room property, the same key OnlinePlaytime uses, holding a
 * Photon server timestamp in milliseconds. The constructor copies the stamp once, so later writes
 * do not change an existing instance's StartTime.
 */
using Photon.Pun;
using ExitGames.Client.Photon;
using Random = UnityEngine.Random;
using UnityEngine;

public class StartTime_Online {
    int starttime_Value;
    public int StartTime { get { return starttime_Value; } }
    const string KEY_StartTime = "StartTime";

    public StartTime_Online() {
        starttime_Value = Get_StartTimeStamp();
    }

    public static void SetStartTimeStamp() {
        Hashtable setValue = new Hashtable();
        setValue[KEY_StartTime] = PhotonNetwork.ServerTimestamp;
        PhotonNetwork.CurrentRoom.SetCustomProperties(setValue);
    }

    int Get_StartTimeStamp() {
        if (PhotonNetwork.CurrentRoom.CustomProperties[KEY_StartTime] is int startTime) {
            return startTime;
        }
        // A missing or non-int stamp is logged and reads as 0.
        Debug.LogError("Dont have start time");
        return 0;
    }

    public static bool Get_IsSetStarttime() {
        object startTime = PhotonNetwork.CurrentRoom.CustomProperties[KEY_StartTime];

        if (startTime is int start_Time) {
            return true;
        }
        return false;
    }
}
