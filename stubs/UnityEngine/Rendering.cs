// Stand-in for the Unity engine's rendering components: nothing is drawn; they keep the state that the
// scripts set (material colours, line points, trail width, particle systems playing for their duration).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        internal Material Copy()
        {
            var m = new Material { name = name };
            foreach (var p in colors) m.colors[p.Key] = p.Value;
            return m;
        }
    }

    public class Renderer : Component
    {
        Material mat;
        // the renderer that made mat, so that a clone makes its own copy as in Unity (a Tuple: cloning does not redirect it)
        System.Tuple<Renderer> owner;
        /// <summary>This renderer's own material (made or copied on first use).</summary>
        public Material material
        {
            get
            {
                if (!ReferenceEquals(owner?.Item1, this)) { mat = mat?.Copy() ?? new Material { name = name + " (Instance)" }; owner = System.Tuple.Create(this); }
                return mat;
            }
            set { mat = value; owner = System.Tuple.Create(this); }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        System.Tuple<LineRenderer> owner; // as Renderer's: a clone copies the points before changing them
        public int positionCount
        {
            get => points.Length;
            set { var p = new Vector3[System.Math.Max(0, value)]; System.Array.Copy(points, p, System.Math.Min(points.Length, p.Length)); points = p; owner = System.Tuple.Create(this); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (!ReferenceEquals(owner?.Item1, this)) { points = (Vector3[])points.Clone(); owner = System.Tuple.Create(this); }
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => points[index];
        /// <summary>The line's points, once it has some (shown by the host).</summary>
        public string Describe() => points.Length == 0 ? null : "[line] " + points.Length + " points, last " + points[points.Length - 1];
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 0.1f;
    }

    /// <summary>Play makes it play for its duration of game time; nothing is emitted.</summary>
    public class ParticleSystem : Component
    {
        float playingUntil = -1;
        /// <summary>How long one play lasts, in seconds of game time.</summary>
        public float duration = 1f;
        /// <summary>Starts playing when its object wakes, as the effects' prefabs are set.</summary>
        public bool playOnAwake = true;

        public bool isPlaying => Time.time < playingUntil;
        public string Describe() => isPlaying ? "[particles] playing" : null;

        /// <summary>Plays this system and its children's.</summary>
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>()) ps.playingUntil = Time.time + ps.duration;
        }

        public bool IsAlive(bool withChildren)
        {
            if (!withChildren) return isPlaying;
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps.isPlaying) return true;
            return false;
        }
    }
}
