// Drives one run of the game through the host's commands, as a player would. Each run loads the host,
// the game and the stand-ins into a context of its own, so that no static state leaks between runs.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace Game.Tests
{
    public sealed class Play : IDisposable
    {
        sealed class Context : AssemblyLoadContext
        {
            public Context() : base(isCollectible: true) { }
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return System.IO.File.Exists(path) && name.Name != "xunit.core" && !name.Name.StartsWith("System.") && !name.Name.StartsWith("Microsoft.")
                    ? LoadFromAssemblyPath(path) : null;
            }
        }

        readonly Context context = new Context();
        readonly object host;
        readonly MethodInfo doCommand, output;
        public string Data { get; }
        public string Boot { get; }

        /// <summary>Starts a program at its Title, with the heart-rate sensor plugged in at that rate or not; the same data folder again is the next start.</summary>
        public Play(string program, string data = null, int? sensor = null)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            var type = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll")).GetType("Host.GameHost");
            Environment.SetEnvironmentVariable("HEARTRATE_SENSOR", sensor?.ToString());
            try { host = Activator.CreateInstance(type, program, Data); }
            finally { Environment.SetEnvironmentVariable("HEARTRATE_SENSOR", null); }
            doCommand = type.GetMethod("Do");
            output = type.GetMethod("Output");
            Boot = (string)output.Invoke(host, null);
        }

        public string Do(params string[] commands)
        {
            string all = "";
            foreach (var c in commands) all += (string)doCommand.Invoke(host, new object[] { c });
            return all;
        }

        public string Show() => Do("show");
        public bool Ended => (bool)host.GetType().GetProperty("Ended").GetValue(host);
        public string DataFile(string relative) => Path.Combine(Data, relative);

        public void Dispose()
        {
            ((IDisposable)host).Dispose();
            context.Unload();
        }
    }
}
