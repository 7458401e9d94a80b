/*
 * Measures elapsed seconds from a start stamp in the "StartTime" room property, which each new
 * instance overwrites with the current Photon server time.
 */
using Photon.Pun;
using ExitGames.Client.Photon;

public class OnlinePlaytime : IPlayTime {
    const string Key = "StartTime";
    int StartTime {
        get {
            object startTime = PhotonNetwork.CurrentRoom.CustomProperties[Key];
            // Until the room holds an int stamp the current server time is used, so elapsed time
            // reads 0.
            return startTime is int ? (int)startTime : PhotonNetwork.ServerTimestamp;
        }
    }

    public OnlinePlaytime() {
        Set_Starttime();
    }

    void Set_Starttime() {
        int start_time = PhotonNetwork.ServerTimestamp;
        Hashtable setValue = new Hashtable();
        setValue[Key] = start_time;
        PhotonNetwork.CurrentRoom.SetCustomProperties(setValue);
    }

    public float Get_DeltaTime() {
        // Server timestamps are milliseconds: start 5000 and now 12500 give 7.5 seconds.
        return (PhotonNetwork.ServerTimestamp - this.StartTime) / 1000f;
    }
}
