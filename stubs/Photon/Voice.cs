// Stand-in for the Photon game server/library, in-process: Photon Voice (Recorder and
// PhotonVoiceView keep their state; there is no sound and no microphone) and the Photon.Chat
// namespace that src imports.
using System.Collections;
using System.Collections.Generic;
using Photon.Voice.Unity;
using UnityEngine;

namespace Photon.Voice
{
    public struct DeviceInfo
    {
        public string Name;
        public override string ToString() => Name;
    }

    public interface IDeviceEnumerator : IEnumerable<DeviceInfo>
    {
        bool IsSupported { get; }
    }
}

namespace Photon.Voice.Unity
{
    public class Recorder : MonoBehaviour
    {
        public enum MicType { Unity, Photon }

        public bool TransmitEnabled { get; set; }
        public MicType MicrophoneType { get; set; } = MicType.Unity;
        /// <summary>The microphones this machine offers: none here.</summary>
        public Photon.Voice.IDeviceEnumerator MicrophonesEnumerator => new NoMicrophones();

        class NoMicrophones : Photon.Voice.IDeviceEnumerator
        {
            public bool IsSupported => true;
            public IEnumerator<Photon.Voice.DeviceInfo> GetEnumerator() { yield break; }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}

namespace Photon.Voice.PUN
{
    public class PhotonVoiceView : MonoBehaviour
    {
        public Recorder RecorderInUse { get; set; }
        /// <summary>Sending voice: a recorder with transmission on.</summary>
        public bool IsRecording => RecorderInUse != null && RecorderInUse.TransmitEnabled;
        /// <summary>Playing someone's voice: never, as no sound is played.</summary>
        public bool IsSpeaking => false;
    }
}

namespace Photon.Chat
{
    /// <summary>src only imports the namespace; this type gives it one.</summary>
    public class ChatClient { }
}
