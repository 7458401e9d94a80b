// Stands in for the heart-rate sensor on a serial port (no device is on this machine): the host's
// `sensor BPM` / `sensor off` commands switch it with On/Off. While on, it is the one port that
// SerialPort.GetPortNames lists; it answers "areyouheartrate" with "eyemot_heartrate\r\n" and sends
// "1,BPM,RRI\r\n" per beat, the beats following the engine's game clock (UnityEngine.Time.time).
using System.Collections.Generic;

namespace System.IO.Ports
{
    public static class HeartRateSensor
    {
        static readonly object gate = new object();
        static readonly List<SerialPort> ports = new List<SerialPort>();   // open ports on the sensor
        static bool on;
        static string portName;
        static int bpm;
        static float nextBeat;

        // Switches the sensor on at this rate, on this port (or changes its rate).
        public static void On(int bpm, string port = "COM3")
        {
            if (bpm <= 0) throw new ArgumentOutOfRangeException(nameof(bpm), "BPM must be positive.");
            if (string.IsNullOrEmpty(port)) throw new ArgumentException("No port name.", nameof(port));
            lock (gate)
            {
                if (portName != port) ports.Clear();   // ports opened on another name hear nothing
                on = true;
                portName = port;
                HeartRateSensor.bpm = bpm;
                nextBeat = UnityEngine.Time.time + 60f / bpm;
            }
            UnityEngine.Engine.FrameStarted -= Tick;
            UnityEngine.Engine.FrameStarted += Tick;
            UnityEngine.Engine.Resetting -= Reset;
            UnityEngine.Engine.Resetting += Reset;
        }

        // Unplugs the sensor: the port is no longer listed nor can be opened, and no more beats come.
        public static void Off()
        {
            lock (gate) on = false;
        }

        // Back to the start: off, and the ports that were open on it are closed.
        public static void Reset()
        {
            SerialPort[] open;
            lock (gate)
            {
                on = false;
                portName = null;
                open = ports.ToArray();
                ports.Clear();
            }
            foreach (var p in open) p.Close();
        }

        internal static string[] PortNames()
        {
            lock (gate) return on ? new[] { portName } : new string[0];
        }

        // Opening a port with DtrEnable restarts the device (as DTR does to such boards): it then
        // waits for "areyouheartrate" before sending beats. Without DTR the beats come at once.
        internal static bool Attach(SerialPort port, string name)
        {
            lock (gate)
            {
                if (!on || name != portName) return false;
                port.Streaming = !port.DtrEnable;
                ports.Add(port);
                return true;
            }
        }

        internal static void Detach(SerialPort port)
        {
            lock (gate) ports.Remove(port);
        }

        // A line written to the port by the game.
        internal static void Received(SerialPort port, string line)
        {
            lock (gate)
            {
                if (!on || !ports.Contains(port) || line != "areyouheartrate") return;
                port.Streaming = true;
            }
            port.Receive("eyemot_heartrate\r\n");
        }

        // Each frame, on the main thread: the beats that are due by the game clock.
        static void Tick()
        {
            float now = UnityEngine.Time.time;
            int beats = 0;
            string line;
            List<SerialPort> to = new List<SerialPort>();
            lock (gate)
            {
                if (!on) return;
                float interval = 60f / bpm;
                if (nextBeat > now + interval) nextBeat = now + interval;   // the clock went back
                while (now >= nextBeat)
                {
                    beats++;
                    nextBeat += interval;
                }
                line = "1," + bpm + "," + (60000 / bpm) + "\r\n";
                foreach (var p in ports) if (p.Streaming) to.Add(p);
            }
            for (int i = 0; i < beats; i++)
                foreach (var p in to) p.Receive(line);
        }
    }
}
