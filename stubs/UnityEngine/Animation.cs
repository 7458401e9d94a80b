// Stand-in for the Unity engine's animation: the Animator keeps its parameters and the last trigger (no
// clips are played), and AnimationCurve evaluates keyframes as Unity does (Hermite between keys, clamped
// outside them).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // the animator that owns the dictionary: a clone copies it before a change (a Tuple: cloning does not redirect it)
        System.Tuple<Animator> owner;

        /// <summary>Parameter values by name (shown by the host).</summary>
        public IReadOnlyDictionary<string, object> Parameters => parameters;

        Dictionary<string, object> Own()
        {
            if (!ReferenceEquals(owner?.Item1, this)) { parameters = new Dictionary<string, object>(parameters); owner = System.Tuple.Create(this); }
            return parameters;
        }
        /// <summary>The last trigger set, and how many triggers were set (shown by the host).</summary>
        public string LastTrigger { get; private set; }
        public int TriggerCount { get; private set; }

        public void SetInteger(string name, int value) => Own()[name] = value;
        public void SetTrigger(string name)
        {
            Own()[name] = true;
            LastTrigger = name;
            TriggerCount++;
        }

        /// <summary>The last trigger and how many were set, once one has been.</summary>
        public string Describe() => LastTrigger == null ? null : "[animator] " + LastTrigger + " x" + TriggerCount;
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { foreach (var k in keys) AddKey(k); }

        /// <summary>Adds a key in time order; returns its index, or -1 if a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            if (keys.Any(k => k.time == key.time)) return -1;
            int i = keys.FindIndex(k => k.time > key.time);
            if (i < 0) i = keys.Count;
            keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Count - 1].time) return keys[keys.Count - 1].value;
            int i = keys.FindIndex(k => k.time > time) - 1;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt;
            // cubic Hermite with the keys' tangents (slopes per unit of time)
            float t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt
                 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }
}
