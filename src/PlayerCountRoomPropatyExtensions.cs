/*
 * Reads and writes a room's player count as a custom property under one shared key.
 */
using ExitGames.Client.Photon;
using Photon.Realtime;

public static class PlayerCountRoomPropatyExtensions
{
    private const string Key = "PlayerCount";

    public static string KEY => Key;

    public static int Get_PlayerCount(this RoomInfo roomInfo)
    {
        object value = roomInfo.CustomProperties[Key];
        // A missing or non-int value reads as 0, so a room without the property shows as empty.
        return value is int ? (int)value : 0;
    }

    public static void Set_PlayerCount(this Room room , int player_count)
    {
        var hashtable = new Hashtable();
        hashtable[Key] = player_count;
        room.SetCustomProperties(hashtable);
    }
}
