// Stand-in for the Unity engine's audio: clips, sources and the mixer keep their state; no sound is made.
// A one-shot or played clip counts as playing for the clip's length of game time.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        /// <summary>Reads the length of a PCM .wav file; other files give a clip of length 0.</summary>
        internal static AudioClip FromFile(string path)
        {
            var clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
            try
            {
                byte[] d = File.ReadAllBytes(path);
                if (d.Length > 44 && d[0] == 'R' && d[8] == 'W')
                {
                    int byteRate = BitConverter.ToInt32(d, 28);
                    clip.length = byteRate > 0 ? (d.Length - 44) / (float)byteRate : 0;
                }
            }
            catch (IOException) { }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        float playingUntil = -1;
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        AudioClip lastPlayed;   // the last clip started on this source

        public bool isPlaying => loop && playingUntil >= 0 || Time.time < playingUntil;
        /// <summary>The clip playing, and its pitch when not 1 (shown by the host).</summary>
        public string Describe() => isPlaying && lastPlayed != null
            ? "playing " + lastPlayed.name + (pitch != 1 ? " at pitch " + pitch.ToString(System.Globalization.CultureInfo.InvariantCulture) : "") : null;
        public void Play()
        {
            if (clip == null) return;
            lastPlayed = clip;
            playingUntil = Time.time + clip.length / Math.Max(Math.Abs(pitch), 0.01f);
        }
        public void Stop() => playingUntil = -1;
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            lastPlayed = c;
            playingUntil = Math.Max(playingUntil, Time.time + c.length);
        }
    }

    /// <summary>The legacy loader, for a local file: the clip is read at once.</summary>
    public class WWW
    {
        readonly string url;
        public WWW(string url) { this.url = url; }
        string LocalPath => url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7).TrimStart('/').Insert(0, "/") : url;
        public AudioClip GetAudioClip(bool threeD, bool stream) => AudioClip.FromFile(LocalPath);
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters' values.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        public AudioMixer(params string[] exposedNames) { foreach (var n in exposedNames) exposed[n] = 0; }
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value; return true;
        }
    }
}
