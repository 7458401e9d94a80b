// The host's input commands that reach the pointer, the sensor and the game server stand-ins.
using System.Globalization;
using System.IO.Ports;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    static class Commands
    {
        public static void Click(GameObject go)
        {
            if (!Pointer.Click(go)) throw new HostError($"{go.name} took no click");
        }

        public static void Point(GameObject go, bool enter)
        {
            if (enter) Pointer.Enter(go); else Pointer.Exit(go);
        }

        public static void Sensor(string arg)
        {
            if (arg == "off") HeartRateSensor.Off();
            else HeartRateSensor.On(int.Parse(arg, CultureInfo.InvariantCulture));
        }

        /// <summary>peer join NAME [ROOM] | set NAME KEY VALUE | room ROOM KEY VALUE | leave NAME</summary>
        public static void Peer(string[] w)
        {
            if (w.Length < 2) throw new HostError("peer join|set|room|leave ...");
            try
            {
                switch (w[0])
                {
                    case "join": LocalServer.PeerJoin(w[1], w.Length > 2 ? w[2] : null); break;
                    case "set": LocalServer.PeerSet(w[1], w[2], Value(w[3])); break;
                    case "room": LocalServer.PeerRoom(w[1], w[2], Value(w[3])); break;
                    case "leave": LocalServer.PeerLeave(w[1]); break;
                    default: throw new HostError("peer join|set|room|leave ...");
                }
            }
            catch (System.InvalidOperationException e) { throw new HostError(e.Message); } // the server refuses: a mistaken command
        }

        /// <summary>A typed value: a whole number, a number, true/false, or text.</summary>
        static object Value(string s)
        {
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
            if (bool.TryParse(s, out bool b)) return b;
            return s == "\"\"" ? "" : s;
        }
    }
}
