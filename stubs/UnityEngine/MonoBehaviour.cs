// Stand-in for the Unity engine: MonoBehaviour with its coroutines and Invoke by name, and the yield
// instructions that src uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<Engine.InvokeEntry> invokes = new List<Engine.InvokeEntry>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            // An unknown method name leaves m null, so this throws a NullReferenceException; Unity
            // logs an error instead.
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }
        public void StopCoroutine(Coroutine c) { if (c != null) c.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Stop();
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => invokes.Add(new Engine.InvokeEntry { method = methodName, at = Time.time + time, repeat = -1 });
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;   // what the top enumerator yielded
        float waitUntil;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner; root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>May the coroutine go on at this point of the frame?</summary>
        internal bool Ready(Engine.Phase phase)
        {
            if (phase == Engine.Phase.Update && Time.frameCount <= yieldFrame) return false;
            switch (waiting)
            {
                case null: return phase == Engine.Phase.Update;
                case WaitForSeconds _: return phase == Engine.Phase.Update && Time.time >= waitUntil;
                case WaitForFixedUpdate _: return phase == Engine.Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Engine.Phase.EndOfFrame;
                case Coroutine c: return phase == Engine.Phase.Update && c.done;
                case AsyncOperation a: return phase == Engine.Phase.Update && a.isDone;
                case CustomYieldInstruction y: return phase == Engine.Phase.Update && !y.keepWaiting;
                default: return phase == Engine.Phase.Update;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { Stop(); return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more) { stack.Pop(); waiting = null; if (stack.Count == 0) { Stop(); return; } continue; }
                object y = top.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { stack.Push(inner); continue; }
                waiting = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                if (y is Coroutine c && c.done) continue;
                return;
            }
        }
    }
}
