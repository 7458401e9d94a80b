// Stand-in for the Unity engine: the frame loop and the scripts' lifecycle (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, the main-thread
// SynchronizationContext, deferred destruction and scene loading. The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal class InvokeEntry { public string method; public float at; public float repeat; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
        static readonly SemaphoreSlim postSignal = new SemaphoreSlim(0);
        static readonly MainThreadContext context = new MainThreadContext();
        static int building, assetMode;
        static float fixedAccumulator;
        static bool inFixed;
        static int pendingAsync;

        /// <summary>Raised at the start of each frame, on the main thread.</summary>
        public static event Action FrameStarted;
        /// <summary>Raised after each FixedUpdate pass with the step; the physics stand-in moves bodies there.</summary>
        public static event Action<float> PhysicsStep;
        /// <summary>Raised by Reset, so that the other stand-ins clear their state.</summary>
        public static event Action Resetting;
        /// <summary>Every line that Debug writes.</summary>
        public static event Action<string> Logged;

        public static bool QuitRequested { get; internal set; }
        public static bool HasQuit { get; private set; }
        /// <summary>Async methods that have started and not finished (SynchronizationContext operations).</summary>
        public static int PendingAsync => Volatile.Read(ref pendingAsync);
        internal static bool InFixedUpdate => inFixed;

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action a) { posts.Enqueue(a); postSignal.Release(); }

        /// <summary>Blocks the host until something is posted to the main thread, or the time runs out.</summary>
        public static bool WaitForPost(int milliseconds) => postSignal.Wait(milliseconds);

        internal static void Log(string line)
        {
            var l = Logged;
            if (l != null) lock (posts) l(line);
            else Console.WriteLine(line);
        }

        /// <summary>Clears every object, scene, time and input, and the other stand-ins' state (for tests).</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); toDestroy.Clear();
            while (posts.TryDequeue(out _)) { }
            building = assetMode = 0; fixedAccumulator = 0; inFixed = false;
            QuitRequested = HasQuit = false;
            Time.Reset(); Input.Reset(); SceneManager.Reset();
            Resources.Reset();
            Resetting?.Invoke();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            if (assetMode > 0) { go.isAsset = true; return; }
            go.sceneField = SceneManager.BuildingOrActive;
            objects.Add(go);
        }

        /// <summary>The live root objects, in creation order (the host prints the screen from them).</summary>
        public static IEnumerable<GameObject> LiveRoots() => objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray();

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type == typeof(GameObject) || type == typeof(Object)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Builds a prefab or template: objects that belong to no scene and get no lifecycle.</summary>
        public static GameObject Asset(Func<GameObject> make)
        {
            assetMode++;
            try { return make(); } finally { assetMode--; }
        }

        static bool Live(GameObject go) => !go.isAsset && !go.destroyed;

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && Live(c.gameObject))
            {
                behaviours.Add(mb);
                if (building == 0 && c.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void Instantiated(GameObject copy)
        {
            behaviours.AddRange(copy.GetComponentsInChildren<MonoBehaviour>(true));   // the clone's scripts were added with no lifecycle
            if (building == 0 && copy.activeInHierarchy) WakeTree(copy);
        }

        internal static void ResetClone(Component c)
        {
            c.destroyed = false;
            if (c is MonoBehaviour mb)
            {
                mb.awoken = mb.started = mb.startQueued = false;
                mb.coroutines = new List<Coroutine>();
                mb.invokes = new List<InvokeEntry>();
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake"); }
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledField)
            {
                CallMessage(mb, "OnEnable");
                mb.startQueued = true;
            }
        }

        static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Wake(mb);
            foreach (var ps in go.components.OfType<ParticleSystem>()) if (ps.playOnAwake && !ps.isPlaying) ps.Play();
            foreach (var child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        static void SleepTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) SleepTree(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.awoken && mb.enabledField) CallMessage(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!Live(go)) return;
            if (active) { if (building == 0) WakeTree(go); }
            else SleepTree(go);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb) || !Live(b.gameObject) || building > 0) return;
            if (enabled)
            {
                // Enabling a script that has not yet run Awake calls Awake here even when its
                // object is inactive. In Unity, Awake waits until the object becomes active, so
                // setting enabled does not trigger it.
                if (!mb.awoken) { Wake(mb); return; }
                CallMessage(mb, "OnEnable");
                if (!mb.started) mb.startQueued = true;
            }
            else if (mb.awoken) CallMessage(mb, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t) => toDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                go.transform.parentField?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity instead logs an
                // error that a Transform cannot be destroyed, and leaves the object in place.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.awoken && mb.enabledField) CallMessage(mb, "OnDisable");
                mb.StopAllCoroutines(); mb.CancelInvoke();
                if (mb.awoken) CallMessage(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a script's message by name, as the engine does; an exception is logged and the frame goes on.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator is started as a coroutine here, as long
                // as its object is active. This includes Awake, Update and Invoke targets. Unity
                // runs only Start and the collision and trigger messages this way.
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls a message on every live script (OnApplicationQuit, say).</summary>
        public static void Broadcast(string name)
        {
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed && mb.awoken) CallMessage(mb, name);
        }

        // ---- the frame ----

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.startQueued || mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true; mb.startQueued = false;
                CallMessage(mb, "Start");
            }
        }

        static void PumpPosts()
        {
            int n = posts.Count;
            for (int i = 0; i < n && posts.TryDequeue(out var a); i++)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static IEnumerable<MonoBehaviour> Running() =>
            behaviours.ToArray().Where(mb => mb.started && !mb.destroyed && mb.isActiveAndEnabled);

        static void RunCoroutines(Phase phase)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.coroutines.Count == 0) continue;
                foreach (var co in mb.coroutines.ToArray())
                    if (!co.done && co.Ready(phase)) co.Step();
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (Time.time < inv.at || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0) inv.at += inv.repeat; else mb.invokes.Remove(inv);
                    CallMessage(mb, inv.method);
                }
            }
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(dt);
            Input.BeginFrame();
            FrameStarted?.Invoke();
            PumpPosts();
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixed = true;
                try
                {
                    foreach (var mb in Running()) CallMessage(mb, "FixedUpdate");
                    PhysicsStep?.Invoke(Time.fixedDeltaTime);
                    RunCoroutines(Phase.Fixed);
                }
                finally { inFixed = false; }
            }

            foreach (var mb in Running()) CallMessage(mb, "Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            foreach (var mb in Running()) CallMessage(mb, "LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            EndOfFrame();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in toDestroy.ToArray())
                if (Time.time >= d.at) { toDestroy.Remove(d); DestroyNow(d.obj); }
            LoadPending();
            if (QuitRequested && !HasQuit)
            {
                Broadcast("OnApplicationQuit");
                HasQuit = true;
            }
        }

        /// <summary>Loads the scene asked for since the last frame, as the end of a frame does.</summary>
        public static void LoadPending() { if (SceneManager.TakePending(out int index)) LoadNow(index); }

        /// <summary>Loads a scene now: the old one's objects are destroyed, the new one is built, woken and started.</summary>
        public static void LoadNow(int buildIndex)
        {
            Scene old = SceneManager.GetActiveScene();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.sceneField.handle == old.handle && old.IsValid()) DestroyNow(go);
            if (old.IsValid()) SceneManager.RaiseUnloaded(old);
            Scene scene = SceneManager.Activate(buildIndex);
            int first = objects.Count;
            building++;
            try { SceneManager.Build(buildIndex); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            foreach (var go in objects.Skip(first).ToArray())
                if (!go.destroyed && go.transform.parent == null) WakeTree(go);
            SceneManager.RaiseLoaded(scene, old);
            RunStarts();
        }

        /// <summary>Runs the main thread's awaited continuations and posted work, counting running async methods.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Engine.Post(() => d(state));
            /// <summary>
            /// Send always runs the callback at once on the calling thread. Unity's main-thread
            /// context does this only on the main thread. From any other thread, Unity queues the
            /// callback for the main thread and blocks until it has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override void OperationStarted() => Interlocked.Increment(ref pendingAsync);
            public override void OperationCompleted() { Interlocked.Decrement(ref pendingAsync); postSignal.Release(); }
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
