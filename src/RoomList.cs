/*
 * Keeps the latest known state of lobby rooms keyed by room name and applies Photon's incremental
 * room-list updates to it. Callers can look rooms up by name or enumerate them.
 */
using System.Collections;
using System.Collections.Generic;

using Photon.Realtime;

public class RoomList : IEnumerable<RoomInfo>
{
    private Dictionary<string, RoomInfo> dictionary = new Dictionary<string, RoomInfo>();

    public void Update(List<RoomInfo> changedRoomList)
    {
        foreach (RoomInfo room in changedRoomList)
        {
            // Entries flagged as removed are dropped; others are added or replaced. For example,
            // an update holding a removed "A" and a new "B" leaves "B" in place of "A".
            if (!room.RemovedFromList)
            {
                dictionary[room.Name] = room;
            }
            else
            {
                // Removing a name that is not stored does nothing.
                dictionary.Remove(room.Name);
            }
        }
    }

    public void Clear()
    {
        dictionary.Clear();
    }

    public RoomInfo Get_RoomInfo(string room_name)
    {
        // Unknown names return null instead of throwing.
        if (!dictionary.ContainsKey(room_name))
        {
            return null;
        }

        return dictionary[room_name];
    }

    public bool TryGetRoomInfo(string roomName, out RoomInfo roomInfo)
    {
        return dictionary.TryGetValue(roomName, out roomInfo);
    }

    public IEnumerator<RoomInfo> GetEnumerator()
    {
        // Yields rooms in the dictionary's enumeration order, which is not guaranteed to be
        // sorted.
        foreach (KeyValuePair<string, RoomInfo> pair in dictionary)
        {
            yield return pair.Value;
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
