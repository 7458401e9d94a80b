// The installed game's folders under the data folder, laid by the host before the first scene. Paths that
// the code joins with backslashes are laid as written (on this system such a name is one file or folder).
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    static class Layout
    {
        public static void Prepare(string program)
        {
            Directory.CreateDirectory(Application.streamingAssetsPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            // the game runs in its installed folder, as its launcher starts it: relative paths (GazeView's ".\YOUR_RECORD") lie there
            Directory.SetCurrentDirectory(Application.DataRoot);
            // the BGM folder that Selected_BGM reads (Application.dataPath + @"\..\YOUR_RESOURCES\BGM\")
            Directory.CreateDirectory(Application.dataPath + @"\..\YOUR_RESOURCES\BGM\");
            LayEyeMouse();
            // the heart-rate sensor plugged in before the game starts (the game looks for it only then)
            string bpm = Environment.GetEnvironmentVariable("HEARTRATE_SENSOR");
            if (!string.IsNullOrEmpty(bpm)) Commands.Sensor(bpm);
        }

        /// <summary>
        /// The eye-mouse helper (stubs/EyeMoTMouse, built with the host) in its folder beside Game_Data, and a
        /// launcher at the path ExeAwake starts (Application.dataPath + "\..\EyeMoTMouse\EyeMoTMouse.exe").
        /// </summary>
        static void LayEyeMouse()
        {
            string from = Path.GetDirectoryName(typeof(Layout).Assembly.Location);
            string dir = Path.Combine(Application.DataRoot, "EyeMoTMouse");
            Directory.CreateDirectory(dir);
            foreach (var f in new[] { "EyeMoTMouse.dll", "EyeMoTMouse.runtimeconfig.json" })
                File.Copy(Path.Combine(from, f), Path.Combine(dir, f), true);
            string exe = Application.dataPath + "\\..\\EyeMoTMouse\\EyeMoTMouse.exe";
            File.WriteAllText(exe, "#!/bin/sh\nexec dotnet \"" + Path.Combine(dir, "EyeMoTMouse.dll") + "\" \"$@\"\n");
            File.SetUnixFileMode(exe, (UnixFileMode)0b111_101_101);
        }
    }
}
