// Stand-in for the Photon game server/library, in-process: Photon.Realtime's players, rooms,
// room options and lobby types. The rooms here are the server's rooms; the local client sees
// its own room (PhotonNetwork.CurrentRoom) as the same object.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public enum DisconnectCause { None, DisconnectByClientLogic }

    public enum ServerConnection { MasterServer, GameServer, NameServer }

    public enum LobbyType : byte { Default = 0 }

    /// <summary>Only here for the SetCustomProperties signature.</summary>
    public class WebFlags { }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
        public string Name { get; set; } = "";
        public LobbyType Type { get; set; } = LobbyType.Default;
        public override string ToString() => string.Format("lobby '{0}'[{1}]", Name, Type);
    }

    public class RoomOptions
    {
        public int MaxPlayers { get; set; }                      // 0: no limit
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public Hashtable CustomRoomProperties { get; set; }
        public string[] CustomRoomPropertiesForLobby { get; set; }
    }

    /// <summary>A player: the local one (PhotonNetwork.LocalPlayer) or another (data only).</summary>
    public class Player
    {
        internal Room room;                                      // the room it is in, or null

        internal Player(string nickName, bool isLocal)
        {
            NickName = nickName;
            IsLocal = isLocal;
        }

        public string NickName { get; set; }
        public int ActorNumber { get; internal set; } = -1;    // -1 outside a room
        public bool IsLocal { get; }
        public string UserId { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        public bool IsMasterClient => room != null && room.MasterClientId == ActorNumber;

        /// <summary>
        /// Outside a room the local player's table is merged at once. In a room the write goes to
        /// the server, which merges it and echoes OnPlayerPropertiesUpdate to the clients (next frame).
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, WebFlags webFlags = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            if (room == null)
            {
                if (!IsLocal) return false;
                LocalServer.Merge(CustomProperties, propertiesToSet);
                return true;
            }
            LocalServer.SetPlayerProperties(this, LocalServer.Wire(propertiesToSet), expectedValues);
            return true;
        }

        // Photon compares players by actor number.
        public override bool Equals(object obj) => obj is Player p && p.ActorNumber == ActorNumber;
        public override int GetHashCode() => ActorNumber;
        public override string ToString() => string.Format("#{0:00} '{1}'", ActorNumber, NickName);
    }

    /// <summary>A room as the lobby lists it: a snapshot with the lobby-visible properties.</summary>
    public class RoomInfo
    {
        internal RoomInfo(string name) { Name = name; }

        public bool RemovedFromList { get; internal set; }
        public string Name { get; }
        public virtual int PlayerCount => playerCount;
        internal int playerCount;
        public int MaxPlayers { get; internal set; }
        public bool IsOpen { get; internal set; } = true;
        public bool IsVisible { get; internal set; } = true;
        public Hashtable CustomProperties { get; } = new Hashtable();

        // Photon compares rooms by name.
        public override bool Equals(object obj) => obj is RoomInfo r && r.Name == Name;
        public override int GetHashCode() => Name.GetHashCode();
        public override string ToString() => string.Format("Room: '{0}' {1},{2} {4}/{3} players.",
            Name, IsVisible ? "visible" : "hidden", IsOpen ? "open" : "closed", MaxPlayers, PlayerCount);
    }

    /// <summary>A room on the server, with its players and all its custom properties.</summary>
    public class Room : RoomInfo
    {
        internal readonly List<Player> players = new List<Player>();
        internal string[] lobbyKeys;                             // null: every key is lobby-visible
        int nextActorNumber = 1;

        internal Room(string name, RoomOptions options) : base(name)
        {
            MaxPlayers = options.MaxPlayers;
            IsOpen = options.IsOpen;
            IsVisible = options.IsVisible;
            lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
            if (options.CustomRoomProperties != null) LocalServer.Merge(CustomProperties, LocalServer.Wire(options.CustomRoomProperties));
        }

        public override int PlayerCount => players.Count;
        public int MasterClientId { get; internal set; }
        // Closing or hiding a room takes effect on the server at once.
        public new bool IsOpen { get => base.IsOpen; set => base.IsOpen = value; }
        public new bool IsVisible { get => base.IsVisible; set => base.IsVisible = value; }

        public Player GetPlayer(int id) => players.FirstOrDefault(p => p.ActorNumber == id);

        /// <summary>Goes to the server, which merges it and echoes OnRoomPropertiesUpdate (next frame).</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, WebFlags webFlags = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0 || Photon.Pun.PhotonNetwork.CurrentRoom != this) return false;
            LocalServer.SetRoomProperties(this, LocalServer.Wire(propertiesToSet), expectedValues);
            return true;
        }

        internal void Add(Player p)
        {
            p.ActorNumber = nextActorNumber++;
            p.room = this;
            players.Add(p);
            if (MasterClientId == 0) MasterClientId = p.ActorNumber;   // the maker is the master
        }

        /// <summary>Takes a player out; if it was the master, the next one (lowest actor number) becomes master.</summary>
        internal Player Remove(Player p)
        {
            players.Remove(p);
            p.room = null;
            if (MasterClientId != p.ActorNumber) return null;
            Player next = players.OrderBy(x => x.ActorNumber).FirstOrDefault();
            MasterClientId = next?.ActorNumber ?? 0;
            return next;
        }

        internal bool IsLobbyKey(object key) => lobbyKeys == null || lobbyKeys.Contains(key as string);
        internal bool IsFull => MaxPlayers > 0 && players.Count >= MaxPlayers;
    }
}
