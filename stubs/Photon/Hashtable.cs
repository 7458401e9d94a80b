// Stand-in for the Photon game server/library, in-process: ExitGames.Client.Photon.Hashtable,
// the key/value table that Photon uses for custom properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>A dictionary whose indexer gives null for a missing key, as Photon's does.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }

        public new object this[object key]
        {
            get { TryGetValue(key, out object value); return value; }
            set { base[key] = value; }
        }
    }
}
