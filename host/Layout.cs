// The installed game's folders under the data folder, laid by the host before the first scene.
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
        }
    }
}
