// Stand-in for the Photon game server/library, in-process: the server's rooms, the messages it
// sends to the local client (run on a later frame, as a server's answer would), and the host's
// commands for the other players, who are data only.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

namespace Photon.Realtime
{
    public static class LocalServer
    {
        internal static readonly List<Room> rooms = new List<Room>();

        // Messages to the local client, each tagged with the connection it came on. Disconnect starts
        // a new connection, so what the old one still carried is dropped.
        static readonly List<(int connection, Action message)> incoming = new List<(int, Action)>();
        internal static int connection;
        static int generation;                                   // changes on Reset, so stale posts do nothing
        static bool pumpPosted;
        static int userIds;

        static LocalServer()
        {
            Engine.Resetting += Reset;
            Engine.FrameStarted += PhotonNetwork.SerializeViews;
        }

        /// <summary>Runs the static constructor (the engine hooks).</summary>
        internal static void Init() { }

        /// <summary>Clears every room, player, pending message and the local client's state.</summary>
        public static void Reset()
        {
            rooms.Clear();
            incoming.Clear();
            connection = 0;
            generation++;
            pumpPosted = false;
            userIds = 0;
            PhotonNetwork.ResetClient();
        }

        // ---- other players (the host's "peer" commands) ----

        /// <summary>
        /// Another player joins a room; a null room means the local player's room. A missing room is
        /// made by this player (its master), with every custom property visible in the lobby.
        /// </summary>
        public static void PeerJoin(string name, string room)
        {
            if (FindPeer(name) != null) throw new InvalidOperationException($"player '{name}' is already in a room");
            Room r;
            if (room == null)
                r = PhotonNetwork.LocalPlayer.room ?? throw new InvalidOperationException("the local player is in no room");
            else if ((r = Find(room)) == null)
            {
                r = MakeRoom(room, new RoomOptions());
                r.lobbyKeys = null;
            }
            if (!r.IsOpen) throw new InvalidOperationException($"room '{r.Name}' is closed");
            if (r.IsFull) throw new InvalidOperationException($"room '{r.Name}' is full");

            var p = new Player(name, false) { UserId = NewUserId() };
            r.Add(p);
            ToRoom(r, t => t.OnPlayerEnteredRoom(p));
            ToLobby(r);
        }

        /// <summary>Another player sets one of its properties (null removes it).</summary>
        public static void PeerSet(string name, string key, object value)
        {
            Player p = FindPeer(name) ?? throw new InvalidOperationException($"no player '{name}' in any room");
            var changes = new Hashtable { [key] = Wire(value) };
            Merge(p.CustomProperties, changes);
            ToRoom(p.room, t => t.OnPlayerPropertiesUpdate(p, changes));
        }

        /// <summary>A room's property, as its master client would write it (null removes it).</summary>
        public static void PeerRoom(string room, string key, object value)
        {
            Room r = Find(room) ?? throw new InvalidOperationException($"no room '{room}'");
            var changes = new Hashtable { [key] = Wire(value) };
            Merge(r.CustomProperties, changes);
            ToRoom(r, t => t.OnRoomPropertiesUpdate(changes));
            if (r.IsLobbyKey(key)) ToLobby(r);
        }

        /// <summary>Another player leaves its room; the room goes when it is empty.</summary>
        public static void PeerLeave(string name)
        {
            Player p = FindPeer(name) ?? throw new InvalidOperationException($"no player '{name}' in any room");
            Room r = p.room;
            Player newMaster = r.Remove(p);
            if (r.PlayerCount == 0) rooms.Remove(r);
            // as Photon does: the master switch first, then the leave
            if (newMaster != null) ToRoom(r, t => t.OnMasterClientSwitched(newMaster));
            ToRoom(r, t => t.OnPlayerLeftRoom(p));
            ToLobby(r);
        }

        static Player FindPeer(string name) =>
            rooms.SelectMany(r => r.players).FirstOrDefault(p => !p.IsLocal && p.NickName == name);

        // ---- rooms ----

        internal static Room Find(string name) => rooms.FirstOrDefault(r => r.Name == name);

        internal static Room MakeRoom(string name, RoomOptions options)
        {
            var r = new Room(name, options);
            rooms.Add(r);
            return r;
        }

        internal static string NewUserId() => "user-" + (++userIds);

        /// <summary>The lobby's view of a room: a snapshot with its lobby-visible properties.</summary>
        static RoomInfo Listing(Room r)
        {
            var info = new RoomInfo(r.Name)
            {
                playerCount = r.PlayerCount,
                MaxPlayers = r.MaxPlayers,
                IsOpen = r.IsOpen,
                IsVisible = r.IsVisible,
                // the lobby lists open, visible rooms that are not full
                RemovedFromList = !rooms.Contains(r) || !r.IsOpen || !r.IsVisible || r.IsFull,
            };
            foreach (var kv in r.CustomProperties)
                if (r.IsLobbyKey(kv.Key)) info.CustomProperties[kv.Key] = kv.Value;
            return info;
        }

        /// <summary>The room list sent on joining the lobby.</summary>
        internal static List<RoomInfo> RoomList() => rooms.Select(Listing).Where(i => !i.RemovedFromList).ToList();

        // ---- property writes from the local client ----

        internal static void SetPlayerProperties(Player p, Hashtable changes, Hashtable expected)
        {
            Room r = p.room;
            Send(() =>
            {
                if (p.room != r || PhotonNetwork.CurrentRoom != r) return;   // left meanwhile
                if (!Matches(p.CustomProperties, expected)) return;
                Merge(p.CustomProperties, changes);
                PhotonNetwork.Callbacks(t => t.OnPlayerPropertiesUpdate(p, changes));
            });
        }

        internal static void SetRoomProperties(Room r, Hashtable changes, Hashtable expected)
        {
            Send(() =>
            {
                if (PhotonNetwork.CurrentRoom != r) return;                 // only a room's member writes it
                if (!Matches(r.CustomProperties, expected)) return;
                Merge(r.CustomProperties, changes);
                PhotonNetwork.Callbacks(t => t.OnRoomPropertiesUpdate(changes));
            });
        }

        static bool Matches(Hashtable props, Hashtable expected) =>
            expected == null || expected.All(kv => Equals(props[kv.Key], Wire(kv.Value)));

        /// <summary>Merges changes into a table; a null value removes the key.</summary>
        internal static void Merge(Hashtable target, Hashtable changes)
        {
            foreach (var kv in changes)
            {
                if (kv.Value == null) target.Remove(kv.Key);
                else target[kv.Key] = kv.Value;
            }
        }

        /// <summary>A value as it comes back from the server: enums as their number.</summary>
        internal static object Wire(object value) =>
            value is Enum e ? Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())) : value;

        internal static Hashtable Wire(Hashtable table)
        {
            var copy = new Hashtable();
            foreach (var kv in table) copy[kv.Key] = Wire(kv.Value);
            return copy;
        }

        // ---- messages to the local client ----

        /// <summary>Tells the local client's callbacks, if it is in that room when the message arrives.</summary>
        static void ToRoom(Room r, Action<MonoBehaviourPunCallbacks> call) =>
            Send(() => { if (PhotonNetwork.CurrentRoom == r) PhotonNetwork.Callbacks(call); });

        /// <summary>Sends the room's new listing, if the local client is in the lobby when it arrives.</summary>
        static void ToLobby(Room r)
        {
            var list = new List<RoomInfo> { Listing(r) };
            Send(() => { if (PhotonNetwork.InLobby) PhotonNetwork.Callbacks(t => t.OnRoomListUpdate(list)); });
        }

        /// <summary>Queues a message; it runs at the start of a later frame, while the message queue runs.</summary>
        internal static void Send(Action message)
        {
            incoming.Add((connection, message));
            PostPump();
        }

        internal static void PostPump()
        {
            if (pumpPosted || incoming.Count == 0 || !PhotonNetwork.IsMessageQueueRunning) return;
            pumpPosted = true;
            int gen = generation;
            Engine.Post(() =>
            {
                if (gen != generation) return;
                pumpPosted = false;
                Pump();
            });
        }

        /// <summary>Runs the messages queued so far; the rest wait if the queue is paused meanwhile.</summary>
        static void Pump()
        {
            var batch = incoming.ToList();
            incoming.Clear();
            for (int i = 0; i < batch.Count; i++)
            {
                if (!PhotonNetwork.IsMessageQueueRunning)
                {
                    incoming.InsertRange(0, batch.Skip(i));
                    break;
                }
                if (batch[i].connection != connection) continue;
                try { batch[i].message(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            PostPump();
        }
    }
}
