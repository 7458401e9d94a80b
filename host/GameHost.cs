// The host: what the engine does for a built game. It lays out the data folder, registers the
// program's scenes, runs the frames, takes the commands and prints what changed on the screen and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public sealed class GameHost : IDisposable
    {
        public const float FrameTime = 1f / 60f;
        readonly StringBuilder pending = new StringBuilder();
        List<string> lastScreen = new List<string>();
        readonly Action<string> logger;

        public bool Ended { get; private set; }
        public string Program { get; }

        public GameHost(string program, string dataDir)
        {
            Program = program;
            Engine.Reset();
            Application.DataRoot = dataDir;
            logger = line => { lock (pending) pending.AppendLine("log: " + line); };
            Engine.Logged += logger;
            Layout.Prepare(program);
            if (program == "race") Scenes.Race.Register();
            else Scenes.Throwing.Register();
            Engine.LoadNow(0);
            Frames(2);
        }

        public void Dispose()
        {
            if (!Engine.HasQuit) { Application.Quit(); Frames(1); }
            Engine.Logged -= logger;
        }

        /// <summary>Runs frames; while an async method is awaiting work off the main thread, frames keep to the wall clock.</summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n && !Engine.HasQuit; i++)
            {
                if (Engine.PendingAsync > 0) Engine.WaitForPost((int)(FrameTime * 1000));
                Engine.Frame(FrameTime);
            }
            if (Engine.HasQuit) Ended = true;
        }

        public void Wait(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Do(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
            try
            {
                switch (w[0])
                {
                    case "show": return Output() + string.Join("\n", Screen()) + "\n";
                    case "click": // the button goes down in one frame, the click comes as it goes up, within that frame's end
                        var target = Find(rest);
                        Input.Press(KeyCode.Mouse0); Frames(1);
                        Commands.Click(target); Engine.LoadPending(); Frames(2); break;
                    case "point": Commands.Point(Find(rest), true); Frames(1); break;
                    case "unpoint": Commands.Point(Find(rest), false); Frames(1); break;
                    case "key": Input.Press(Enum.Parse<KeyCode>(rest, true)); Frames(2); break;
                    case "type": Input.Type(rest); Frames(2); break;
                    case "mouse": Input.Press(KeyCode.Mouse0 + int.Parse(rest)); Frames(2); break;
                    case "move": Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0); Frames(1); break;
                    case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "sensor": Commands.Sensor(rest); Frames(1); break;
                    case "peer": Commands.Peer(w.Skip(1).ToArray()); Frames(2); break;
                    case "quit": Application.Quit(); Frames(1); break;
                    default: return $"unknown command: {w[0]}\n";
                }
            }
            catch (HostError e) { return Output() + e.Message + "\n"; }
            return Output();
        }

        /// <summary>What changed on the screen and the log since the last call.</summary>
        public string Output()
        {
            var sb = new StringBuilder();
            lock (pending) { sb.Append(pending); pending.Clear(); }
            var screen = Screen();
            foreach (var l in lastScreen.Except(screen)) sb.AppendLine("- " + l);
            foreach (var l in screen.Except(lastScreen)) sb.AppendLine("+ " + l);
            lastScreen = screen;
            if (Ended) sb.AppendLine("(the game has quit)");
            return sb.ToString();
        }

        /// <summary>The active objects that show something, one a line: path, then what each component shows.</summary>
        public static List<string> Screen()
        {
            var lines = new List<string>();
            lines.Add("scene: " + SceneManager.GetActiveScene().name);
            foreach (var root in Engine.LiveRoots()) Walk(root, "", lines);
            return lines;
        }

        static void Walk(GameObject go, string path, List<string> lines)
        {
            if (!go.activeSelf) return;
            path = path.Length == 0 ? go.name : path + "/" + go.name;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return;
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled && !(c is Canvas)) continue;
                string d = Describe(c);
                if (!string.IsNullOrEmpty(d)) parts.Add(d);
            }
            if (parts.Count > 0) lines.Add(path + ": " + string.Join(" | ", parts));
            foreach (Transform child in go.transform) Walk(child.gameObject, path, lines);
        }

        static readonly Dictionary<Type, MethodInfo> describers = new Dictionary<Type, MethodInfo>();
        static string Describe(Component c)
        {
            var t = c.GetType();
            if (!describers.TryGetValue(t, out var m))
                describers[t] = m = t.GetMethod("Describe", BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            return m?.Invoke(c, null) as string;
        }

        /// <summary>An object by name or path: the active one first; NAME#N is the N-th active one of that name or path, in screen order.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new HostError("name an object");
            int hash = name.LastIndexOf('#');
            var go = hash > 0 && int.TryParse(name.Substring(hash + 1), out int n)
                ? Engine.LiveRoots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
                    .Where(g => ("/" + PathOf(g)).EndsWith("/" + name.Substring(0, hash))).ElementAtOrDefault(n - 1)
                : GameObject.Find(name);
            if (go == null) throw new HostError($"no active object named {name}");
            return go;
        }

        static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    public class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }
}
