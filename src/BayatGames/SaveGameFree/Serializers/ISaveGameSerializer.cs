using System.IO;
using System.Text;

using UnityEngine;

namespace BayatGames.SaveGameFree.Serializers
{
    /// <summary>
    /// A Contract for serializer and deserializer.
    /// </summary>
    public interface ISaveGameSerializer
    {

        /// <summary>
        /// Serialize the specified obj and stream.
        /// </summary>
        /// <param name="obj">OBJ.</param>
        /// <param name="stream">Stream.</param>
        /// <param name="encoding">Encoding.</param>
        void Serialize<T>( T obj, Stream stream, Encoding encoding );

        /// <summary>
        /// Deserialize the specified stream and encoding.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <param name="encoding">Encoding.</param>
        T Deserialize<T>( Stream stream, Encoding encoding );

    }

}
