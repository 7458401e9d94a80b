// Stands in for System.IO.Ports.SerialPort (the System.IO.Ports package), with the heart-rate sensor
// (HeartRateSensor.cs) as the one device that can sit on a port. Only the members that src/ calls.
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    public enum Parity { None = 0 }

    public enum StopBits { One = 1 }

    public enum Handshake { None = 0 }

    public class SerialPort : IDisposable
    {
        public const int InfiniteTimeout = -1;

        readonly string portName;
        readonly StringBuilder input = new StringBuilder();   // what the device sent, not yet read
        readonly StringBuilder output = new StringBuilder();  // what was written, not yet a whole line
        bool isOpen;
        int waitingReaders;   // threads blocked in ReadLine
        bool read;            // someone has read this port

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName;
        }

        public Handshake Handshake { get; set; } = Handshake.None;
        public int ReadTimeout { get; set; } = InfiniteTimeout;
        public bool RtsEnable { get; set; }
        public bool DtrEnable { get; set; }
        public string NewLine { get; set; } = "\n";

        public bool IsOpen { get { lock (input) return isOpen; } }

        // Set by the sensor: whether beat lines are sent to this port (see HeartRateSensor.Attach).
        internal bool Streaming { get; set; }

        public static string[] GetPortNames() => HeartRateSensor.PortNames();

        public void Open()
        {
            lock (input)
            {
                if (isOpen) throw new InvalidOperationException("The port is already open.");
                isOpen = true;
            }
            string name = portName.StartsWith(@"\\.\") ? portName.Substring(4) : portName;
            if (!HeartRateSensor.Attach(this, name))
            {
                lock (input) isOpen = false;
                throw new FileNotFoundException($"Could not find file '{portName}'.", portName);
            }
        }

        public void Close()
        {
            lock (input)
            {
                if (!isOpen) return;
                isOpen = false;
                input.Clear();
                output.Clear();
                Monitor.PulseAll(input);   // a blocked ReadLine ends with an exception, as on a real port
            }
            HeartRateSensor.Detach(this);
        }

        public void Dispose() => Close();

        public void DiscardInBuffer()
        {
            lock (input) { ThrowIfClosed(); input.Clear(); }
        }

        public void DiscardOutBuffer()
        {
            lock (input) ThrowIfClosed();
        }

        public void WriteLine(string text) => Write(text + NewLine);

        // The device reads what is written line by line ("\n"-ended, a trailing "\r" dropped).
        public void Write(string text)
        {
            var lines = new System.Collections.Generic.List<string>();
            lock (input)
            {
                ThrowIfClosed();
                output.Append(text);
                int i;
                while ((i = output.ToString().IndexOf('\n')) >= 0)
                {
                    lines.Add(output.ToString(0, i).TrimEnd('\r'));
                    output.Remove(0, i + 1);
                }
            }
            foreach (var line in lines) HeartRateSensor.Received(this, line);
        }

        // Blocks until a whole line (up to NewLine) has come, or ReadTimeout ms have passed.
        public string ReadLine()
        {
            lock (input)
            {
                DateTime end = ReadTimeout < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(ReadTimeout);
                while (true)
                {
                    ThrowIfClosed();
                    int i = input.ToString().IndexOf(NewLine, StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        string line = input.ToString(0, i);
                        input.Remove(0, i + NewLine.Length);
                        return line;
                    }
                    read = true;
                    waitingReaders++;
                    Monitor.PulseAll(input);
                    try
                    {
                        if (ReadTimeout < 0) Monitor.Wait(input);
                        else
                        {
                            TimeSpan left = end - DateTime.UtcNow;
                            if (left <= TimeSpan.Zero) throw new TimeoutException("The operation has timed out.");
                            Monitor.Wait(input, left);
                        }
                    }
                    finally { waitingReaders--; }
                }
            }
        }

        // The device sends text to this port. If a thread reads the port, the sender waits (up to 0.2 s)
        // until that reader has taken the line and is waiting again, as it would have in the real time
        // between two frames: the host runs frames faster than that.
        internal void Receive(string text)
        {
            lock (input)
            {
                if (!isOpen) return;
                input.Append(text);
                Monitor.PulseAll(input);
                DateTime end = DateTime.UtcNow.AddMilliseconds(200);
                while (read && isOpen && (waitingReaders == 0 || input.ToString().Contains(NewLine)) && DateTime.UtcNow < end)
                    Monitor.Wait(input, 10);
            }
        }

        void ThrowIfClosed()
        {
            if (!isOpen) throw new InvalidOperationException("The port is closed.");
        }
    }
}
