// Stand-in for the Photon game server/library, in-process: Photon.Pun.PhotonNetwork, the local
// client. Its requests reach the in-process server (LocalServer) and the answers come back as
// callbacks on a later frame. PhotonNetwork.Time and ServerTimestamp follow
// UnityEngine.Time.realtimeSinceStartup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget { All = 0, MasterClient = 2, AllBuffered = 3, AllViaServer = 5, AllBufferedViaServer = 6 }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public static class PhotonNetwork
    {
        internal enum ClientState
        {
            PeerCreated, ConnectingToMaster, ConnectedToMaster, JoiningLobby, JoinedLobby,
            Joining, Joined, Leaving, Disconnecting, Disconnected
        }

        const string PunVersion = "2.41";
        static ClientState state;
        static bool messageQueueRunning = true;
        static int sceneViewIds, instantiatedViewIds;
        static readonly List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        internal static readonly List<PhotonView> views = new List<PhotonView>();

        static PhotonNetwork() { LocalServer.Init(); }

        /// <summary>Back to a fresh client (LocalServer.Reset calls this).</summary>
        internal static void ResetClient()
        {
            state = ClientState.PeerCreated;
            messageQueueRunning = true;
            sceneViewIds = instantiatedViewIds = 0;
            targets.Clear();
            views.Clear();
            LocalPlayer = new Player("", true);
            CurrentRoom = null;
            CurrentLobby = null;
            GameVersion = null;
            AutomaticallySyncScene = false;
        }

        // ---- state ----

        /// <summary>The local player; it exists offline too, with ActorNumber -1 outside a room.</summary>
        public static Player LocalPlayer { get; private set; } = new Player("", true);
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static string GameVersion { get; set; }
        public static string AppVersion => string.Format("{0}_{1}", GameVersion, PunVersion);
        public static bool AutomaticallySyncScene { get; set; }

        public static bool IsConnected => state != ClientState.PeerCreated && state != ClientState.Disconnected;
        public static bool InLobby => state == ClientState.JoinedLobby;
        public static bool InRoom => state == ClientState.Joined;
        public static TypedLobby CurrentLobby { get; private set; }
        public static Room CurrentRoom { get; private set; }

        public static ServerConnection Server =>
            state == ClientState.Joined || state == ClientState.Leaving ? ServerConnection.GameServer : ServerConnection.MasterServer;
        public static string ServerAddress =>
            !IsConnected ? "<not connected>" : Server == ServerConnection.GameServer ? "in-process:game" : "in-process:master";

        public static Player MasterClient => CurrentRoom?.GetPlayer(CurrentRoom.MasterClientId);
        public static bool IsMasterClient => CurrentRoom != null && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber;
        public static Player[] PlayerList =>
            CurrentRoom == null ? new Player[0] : CurrentRoom.players.OrderBy(p => p.ActorNumber).ToArray();

        /// <summary>While false, every callback and RPC that arrives is held; true again lets them run.</summary>
        public static bool IsMessageQueueRunning
        {
            get => messageQueueRunning;
            set { messageQueueRunning = value; if (value) LocalServer.PostPump(); }
        }

        /// <summary>The server's clock in ms: the engine's realtimeSinceStartup.</summary>
        public static int ServerTimestamp => (int)(UnityEngine.Time.realtimeSinceStartup * 1000.0);
        public static double Time => (uint)ServerTimestamp / 1000.0;

        // ---- connection and lobby ----

        public static bool ConnectUsingSettings()
        {
            if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
                return false;
            }
            state = ClientState.ConnectingToMaster;
            LocalServer.Send(() =>
            {
                state = ClientState.ConnectedToMaster;
                if (LocalPlayer.UserId == null) LocalPlayer.UserId = LocalServer.NewUserId();
                Callbacks(t => t.OnConnected());
                Callbacks(t => t.OnConnectedToMaster());
            });
            return true;
        }

        /// <summary>Drops the connection: what it still carried is lost; OnLeftRoom if in a room, then OnDisconnected.</summary>
        public static void Disconnect()
        {
            if (state == ClientState.PeerCreated || state == ClientState.Disconnecting || state == ClientState.Disconnected) return;
            state = ClientState.Disconnecting;
            LocalServer.connection++;
            LocalServer.Send(() =>
            {
                bool wasInRoom = CurrentRoom != null;
                if (wasInRoom) LeaveServerRoom();
                state = ClientState.Disconnected;
                CurrentLobby = null;
                if (wasInRoom) Callbacks(t => t.OnLeftRoom());
                Callbacks(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        /// <summary>On the master server only; answered by OnJoinedLobby and the room list.</summary>
        public static bool JoinLobby()
        {
            if (state != ClientState.ConnectedToMaster && state != ClientState.JoinedLobby) return false;
            state = ClientState.JoiningLobby;
            LocalServer.Send(() =>
            {
                state = ClientState.JoinedLobby;
                CurrentLobby = TypedLobby.Default;
                Callbacks(t => t.OnJoinedLobby());
                List<RoomInfo> list = LocalServer.RoomList();
                Callbacks(t => t.OnRoomListUpdate(list));
            });
            return true;
        }

        public static bool LeaveLobby()
        {
            if (state != ClientState.JoinedLobby) return false;
            LocalServer.Send(() =>
            {
                if (state != ClientState.JoinedLobby) return;
                state = ClientState.ConnectedToMaster;
                CurrentLobby = null;
                Callbacks(t => t.OnLeftLobby());
            });
            return true;
        }

        // ---- rooms ----

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null) =>
            EnterRoom("CreateRoom", roomName, roomOptions, create: true, join: false);

        public static bool JoinRoom(string roomName, string[] expectedUsers = null) =>
            EnterRoom("JoinRoom", roomName, null, create: false, join: true);

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null) =>
            EnterRoom("JoinOrCreateRoom", roomName, roomOptions, create: true, join: true);

        static bool EnterRoom(string op, string name, RoomOptions options, bool create, bool join)
        {
            if (state != ClientState.ConnectedToMaster && state != ClientState.JoinedLobby)
            {
                Debug.LogError(op + " failed. Client is on " + Server + " (must be Master Server for matchmaking) but not ready for operations (State: " + state + "). Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
                return false;
            }
            if (string.IsNullOrEmpty(name))
            {
                Debug.LogError(op + " failed. A roomname is required.");
                return false;
            }
            ClientState before = state;
            state = ClientState.Joining;
            LocalServer.Send(() =>
            {
                Room room = LocalServer.Find(name);
                short code = 0;
                string message = null;
                if (room == null && !create) (code, message) = ((short)32758, "Game does not exist");
                else if (room != null && !join) (code, message) = ((short)32766, "A game with the specified id already exist.");
                else if (room != null && !room.IsOpen) (code, message) = ((short)32764, "Game closed");
                else if (room != null && room.IsFull) (code, message) = ((short)32765, "Game full");
                if (code != 0)
                {
                    state = before;
                    if (join) Callbacks(t => t.OnJoinRoomFailed(code, message));
                    else Callbacks(t => t.OnCreateRoomFailed(code, message));
                    return;
                }

                bool created = room == null;
                if (created) room = LocalServer.MakeRoom(name, options ?? new RoomOptions());
                // the local properties went with the join; the server's copy comes back (enums as ints)
                var props = LocalServer.Wire(LocalPlayer.CustomProperties);
                LocalPlayer.CustomProperties.Clear();
                LocalServer.Merge(LocalPlayer.CustomProperties, props);
                room.Add(LocalPlayer);
                CurrentRoom = room;
                state = ClientState.Joined;
                if (created) Callbacks(t => t.OnCreatedRoom());
                Callbacks(t => t.OnJoinedRoom());
            });
            return true;
        }

        /// <summary>OnLeftRoom, then back on the master server (OnConnectedToMaster), as Photon does.</summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (state != ClientState.Joined)
            {
                Debug.LogWarning("PhotonNetwork.CurrentRoom is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
                return false;
            }
            state = ClientState.Leaving;
            LocalServer.Send(() =>
            {
                LeaveServerRoom();
                state = ClientState.ConnectingToMaster;
                Callbacks(t => t.OnLeftRoom());
                LocalServer.Send(() =>
                {
                    state = ClientState.ConnectedToMaster;
                    Callbacks(t => t.OnConnectedToMaster());
                });
            });
            return true;
        }

        /// <summary>Takes the local player out of its room on the server and destroys what it had network-instantiated.</summary>
        static void LeaveServerRoom()
        {
            Room room = CurrentRoom;
            room.Remove(LocalPlayer);
            LocalPlayer.ActorNumber = -1;
            if (room.PlayerCount == 0) LocalServer.rooms.Remove(room);
            CurrentRoom = null;
            foreach (PhotonView view in views.ToArray())
                if (view != null && view.instantiated) UnityEngine.Object.Destroy(view.gameObject);
        }

        // ---- objects ----

        /// <summary>Instantiates a Resources prefab in the room, with a PhotonView owned by the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom)
            {
                Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
                return null;
            }
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("DefaultPool failed to load \"" + prefabName + "\". Make sure it's in a \"Resources\" folder.");
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
            PhotonView view = go.GetComponent<PhotonView>();
            if (view == null) view = go.AddComponent<PhotonView>();
            view.ViewID = LocalPlayer.ActorNumber * 1000 + (++instantiatedViewIds);
            view.OwnerActorNr = LocalPlayer.ActorNumber;
            view.instantiated = true;
            return go;
        }

        /// <summary>
        /// This stub destroys the object locally only, with no PhotonView or ownership check. PUN
        /// also removes it on the other clients and refuses objects the local client may not
        /// destroy.
        /// </summary>
        public static void Destroy(GameObject targetGo)
        {
            if (targetGo != null) UnityEngine.Object.Destroy(targetGo);
        }

        internal static int NextSceneViewId() => ++sceneViewIds;

        // ---- callbacks ----

        public static void AddCallbackTarget(object target)
        {
            if (target is MonoBehaviourPunCallbacks t && !targets.Contains(t)) targets.Add(t);
        }

        public static void RemoveCallbackTarget(object target)
        {
            if (target is MonoBehaviourPunCallbacks t) targets.Remove(t);
        }

        /// <summary>Calls every registered callback target; an exception is logged and the others still run.</summary>
        internal static void Callbacks(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (MonoBehaviourPunCallbacks t in targets.ToArray())
            {
                if (t == null) continue;                         // destroyed
                try { call(t); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- RPCs ----

        /// <summary>
        /// Only the local client exists: a target that includes it runs the RPC now (ViaServer: when
        /// the server's echo arrives); the others are sent to nobody.
        /// </summary>
        internal static void RpcSend(PhotonView view, string methodName, RpcTarget target, Player player, object[] parameters)
        {
            if (CurrentRoom == null)
            {
                Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
                return;
            }
            object[] args = parameters ?? new object[0];
            if (player != null)
            {
                if (player.IsLocal) ExecuteRpc(view, methodName, args);
                return;
            }
            switch (target)
            {
                case RpcTarget.All:
                case RpcTarget.AllBuffered:
                    ExecuteRpc(view, methodName, args);
                    break;
                case RpcTarget.MasterClient:
                    if (IsMasterClient) ExecuteRpc(view, methodName, args);
                    break;
                case RpcTarget.AllViaServer:
                case RpcTarget.AllBufferedViaServer:
                    Room room = CurrentRoom;
                    object[] wire = args.Select(LocalServer.Wire).ToArray();
                    LocalServer.Send(() =>
                    {
                        if (CurrentRoom != room) return;
                        if (view == null)
                        {
                            Debug.LogWarning("Received RPC \"" + methodName + "\" but its PhotonView does not exist!");
                            return;
                        }
                        ExecuteRpc(view, methodName, wire);
                    });
                    break;
            }
        }

        static readonly Dictionary<Type, MethodInfo[]> rpcMethods = new Dictionary<Type, MethodInfo[]>();

        /// <summary>The [PunRPC] methods of a script class and its bases (an override counted once).</summary>
        static MethodInfo[] RpcMethods(Type type)
        {
            if (rpcMethods.TryGetValue(type, out var found)) return found;
            var list = new List<MethodInfo>();
            var seen = new HashSet<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (seen.Add(m.GetBaseDefinition()) && m.GetCustomAttributes(typeof(PunRPC), true).Length > 0) list.Add(m);
            return rpcMethods[type] = list.ToArray();
        }

        /// <summary>
        /// Calls the [PunRPC] methods of that name on the view's GameObject whose parameters fit the
        /// arguments (an int fits an enum; a trailing PhotonMessageInfo gets the sender); an IEnumerator
        /// result runs as a coroutine.
        /// </summary>
        static void ExecuteRpc(PhotonView view, string methodName, object[] args)
        {
            int receivers = 0;
            foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo m in RpcMethods(mb.GetType()))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                    if ((ps.Length != args.Length && !withInfo) || !Fits(ps, args)) continue;

                    var call = new object[ps.Length];
                    for (int i = 0; i < args.Length; i++)
                        call[i] = ps[i].ParameterType.IsEnum && args[i] != null && !(args[i] is Enum)
                            ? Enum.ToObject(ps[i].ParameterType, args[i]) : args[i];
                    if (withInfo) call[args.Length] = new PhotonMessageInfo(LocalPlayer, ServerTimestamp, view);

                    receivers++;
                    object result;
                    try { result = m.Invoke(mb, call); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                    if (result is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
            if (receivers == 0)
                Debug.LogError("PhotonView with ID " + view.ViewID + " has no (non-static) method \"" + methodName + "\" that takes " + args.Length + " argument(s): " +
                               string.Join(", ", args.Select(a => a?.GetType().Name ?? "null")));
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == null) continue;
                Type p = ps[i].ParameterType, a = args[i].GetType();
                if (!p.IsAssignableFrom(a) && !(p.IsEnum && Enum.GetUnderlyingType(p).IsAssignableFrom(a))) return false;
            }
            return true;
        }

        // ---- serialization ----

        /// <summary>
        /// Each frame (Engine.FrameStarted), while in a room with others and the queue runs, the local
        /// client's views write their IPunObservable components into a stream (sent to nobody).
        /// </summary>
        internal static void SerializeViews()
        {
            if (!InRoom || !messageQueueRunning || CurrentRoom.PlayerCount <= 1) return;
            foreach (PhotonView view in views.ToArray())
            {
                if (view == null || !view.gameObject.activeInHierarchy || !view.IsMine) continue;
                foreach (IPunObservable observable in view.GetComponents<IPunObservable>())
                {
                    try { observable.OnPhotonSerializeView(new PhotonStream(true, null), new PhotonMessageInfo(LocalPlayer, ServerTimestamp, view)); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
