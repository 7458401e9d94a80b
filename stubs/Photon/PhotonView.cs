// Stand-in for the Photon game server/library, in-process: PhotonView, its stream and message
// info, IPunObservable, and MonoBehaviourPunCallbacks (the scripts' callback base class).
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum OwnershipOption { Fixed, Takeover, Request }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>The values an observed script writes (or reads) each serialization.</summary>
    public class PhotonStream
    {
        readonly List<object> data = new List<object>();
        int readIndex;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            if (incomingData != null) data.AddRange(incomingData);
        }

        public bool IsWriting { get; }
        public bool IsReading => !IsWriting;

        public void SendNext(object obj)
        {
            if (!IsWriting) { Debug.LogError("Error: you cannot write/send to a stream that is in reading mode!"); return; }
            data.Add(obj);
        }

        public object ReceiveNext()
        {
            if (IsWriting) { Debug.LogError("Error: you cannot read this stream for you are writing!"); return null; }
            return data[readIndex++];
        }
    }

    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;
        public readonly int SentServerTimestamp;

        public PhotonMessageInfo(Player player, int timestamp, PhotonView view)
        {
            Sender = player;
            SentServerTimestamp = timestamp;
            photonView = view;
        }
    }

    /// <summary>
    /// A networked object's identity: a scene view (owner 0, controlled by the master client, or by
    /// the local client when offline) or one made by PhotonNetwork.Instantiate (owned by its maker).
    /// </summary>
    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; set; }
        public int OwnerActorNr { get; internal set; }
        public OwnershipOption OwnershipTransfer = OwnershipOption.Fixed;
        internal bool instantiated;                              // made by PhotonNetwork.Instantiate

        public Player Owner => OwnerActorNr == 0 ? null : PhotonNetwork.CurrentRoom?.GetPlayer(OwnerActorNr);
        /// <summary>The owner if it is in the room, else the master client.</summary>
        public Player Controller => Owner ?? PhotonNetwork.MasterClient;
        /// <summary>Controlled by the local player; outside a room both numbers are -1, so true.</summary>
        public bool IsMine => (Controller?.ActorNumber ?? -1) == PhotonNetwork.LocalPlayer.ActorNumber;

        void Awake()
        {
            if (ViewID == 0) ViewID = PhotonNetwork.NextSceneViewId();
            if (!PhotonNetwork.views.Contains(this)) PhotonNetwork.views.Add(this);
        }

        void OnDestroy() => PhotonNetwork.views.Remove(this);

        /// <summary>A Takeover view becomes the local player's; otherwise the owner would have to agree (no one answers).</summary>
        public void RequestOwnership()
        {
            if (OwnershipTransfer == OwnershipOption.Takeover) OwnerActorNr = PhotonNetwork.LocalPlayer.ActorNumber;
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters) =>
            PhotonNetwork.RpcSend(this, methodName, target, null, parameters);

        public void RPC(string methodName, Player targetPlayer, params object[] parameters) =>
            PhotonNetwork.RpcSend(this, methodName, default, targetPlayer, parameters);
    }

    public static class PunExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }

    /// <summary>
    /// A script that gets the Photon callbacks: it registers itself while enabled. Every callback
    /// does nothing unless overridden.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();

        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);

        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}
