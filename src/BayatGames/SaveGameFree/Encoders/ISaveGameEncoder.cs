using System.Security.Cryptography;

namespace BayatGames.SaveGameFree.Encoders
{
    /// <summary>
    /// Encode and Decode both take the password, so a save encoded with one password must be
    /// decoded with that same password.
    /// </summary>
    public interface ISaveGameEncoder
    {

        /// <summary>
        /// Encodes the specified input string with password.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <param name="password">Password.</param>
        string Encode( string input, string password );

        /// <summary>
        /// Decodes the specified input string with password.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <param name="password">Password.</param>
        string Decode( string input, string password );

    }

}
