// Stand-in for the Unity engine: time, input, application paths and quit, logging,
// resources, system info, screen and cursor, scenes. The host sets the clock, the input and the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get => Engine.InFixedUpdate ? fixedDeltaTime : scaledDelta; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        static float scaledDelta;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; realtimeSinceStartup += dt;
            scaledDelta = dt * timeScale; time += scaledDelta;
        }
        internal static void Reset()
        {
            time = unscaledDeltaTime = realtimeSinceStartup = scaledDelta = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, RightShift = 303, LeftShift = 304,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, JoystickButton0 = 330,
    }

    /// <summary>The input of one frame, set by the host: keys and buttons pressed for that frame, the pointer, typed text.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static string typed = "", queuedText = "";

        public static Vector3 mousePosition { get; set; }
        public static string inputString => typed;
        /// <summary>A key went down this frame (typed text comes with its keys).</summary>
        public static bool anyKeyDown => down.Count > 0 || typed.Length > 0;

        /// <summary>Host: the key is down during the next frame, up during the one after.</summary>
        public static void Press(KeyCode key) { lock (queued) queued.Add(key); }
        /// <summary>Host: text typed during the next frame.</summary>
        public static void Type(string text) { lock (queued) queuedText += text; }

        internal static void BeginFrame()
        {
            lock (queued)
            {
                up.Clear(); up.UnionWith(held);
                held.Clear(); down.Clear();
                down.UnionWith(queued); held.UnionWith(queued); up.ExceptWith(held);
                queued.Clear();
                typed = queuedText; queuedText = "";
            }
        }
        internal static void EndFrame() { }
        internal static void Reset() { down.Clear(); held.Clear(); up.Clear(); queued.Clear(); typed = queuedText = ""; mousePosition = Vector3.zero; }

        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => up.Contains(KeyCode.Mouse0 + b);

        // The input manager's buttons: "Joystick" is the joystick's first button.
        static KeyCode Button(string name) => name == "Joystick" ? KeyCode.JoystickButton0
            : throw new ArgumentException($"Input Button {name} is not setup.");
        public static bool GetButtonDown(string name) => down.Contains(Button(name));
    }

    public static class Application
    {
        static string root = Path.Combine(Directory.GetCurrentDirectory(), "GameData");

        /// <summary>Host: the data folder under which the game's paths lie.</summary>
        public static string DataRoot { get => root; set => root = Path.GetFullPath(value); }
        public static string dataPath => Path.Combine(root, "Game_Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath => Path.Combine(root, "persistent");
        /// <summary>
        /// Only sets Engine.QuitRequested and returns. Unlike Unity's Quit, it ends nothing by
        /// itself.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        /// <summary>
        /// The context is ignored in this stub. Unity uses it to link the console entry to that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
        public static void LogError(object message) => Engine.Log("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception e) => Engine.Log("Exception: " + e);
    }

    /// <summary>The Resources folder: the prefabs the host registers; missing art is a blank placeholder.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host: makes an asset loadable at that path.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;
        internal static void Reset() { }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var a) && type.IsInstanceOfType(a)) return a;
            // A path with no registered asset of that type gives a blank Sprite, AudioClip or
            // Texture2D named after the path's last part, where Unity's Load returns null. Other
            // types still give null.
            string name = path.Split('/').Last();
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            return null;
        }
    }

    public enum GraphicsDeviceType { Null = 4 }

    /// <summary>This machine's values.</summary>
    public static class SystemInfo
    {
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static string processorType
        {
            get
            {
                try
                {
                    var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"));
                    if (line != null) return line.Substring(line.IndexOf(':') + 1).Trim();
                }
                catch (IOException) { }
                return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
            }
        }
        /// <summary>
        /// Fixed values in this stub, where Unity reports the machine's graphics device.
        /// </summary>
        public static string graphicsDeviceName => "Null Device";
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and 1920 by 1080 until set. In Unity these are read-only and give the
        /// actual window size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorMode { ForceSoftware }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        /// <summary>
        /// Only keeps the texture. The hotspot and mode are ignored, where Unity uses them to place
        /// and draw the cursor.
        /// </summary>
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) => texture = tex;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Reads the image's size from a PNG header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only reads the size from a PNG header and always returns true. Unity decodes PNG or
            // JPG data into pixels and returns false when it can't.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored in this stub. Unity stores it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => handle != 0;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    /// <summary>The scenes the host registers, by name and build index; a load runs at the end of the frame.</summary>
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int nextHandle = 1, pending = -1;
        internal static readonly Scene DontDestroyScene = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Host: adds a scene at the next build index; build makes its objects.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));

        internal static void Reset()
        {
            scenes.Clear(); active = default; pending = -1;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
        internal static Scene BuildingOrActive => active;
        internal static bool TakePending(out int index) { index = pending; pending = -1; return index >= 0; }
        internal static Scene Activate(int index) => active = new Scene { handle = nextHandle++, name = scenes[index].name, buildIndex = index };
        internal static void Build(int index) => scenes[index].build();
        internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);
        internal static void RaiseLoaded(Scene s, Scene old)
        {
            foreach (var h in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                try { ((Action<Scene, LoadSceneMode>)h)(s, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
            foreach (var h in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
                try { ((Action<Scene, Scene>)h)(old, s); } catch (Exception e) { Debug.LogException(e); }
        }

        public static Scene GetActiveScene() => active;
        public static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            int i = IndexOf(name);
            if (i < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return; }
            pending = i;
        }
    }
}
