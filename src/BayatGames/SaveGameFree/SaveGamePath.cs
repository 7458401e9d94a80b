namespace BayatGames.SaveGameFree
{
    /// <summary>
    /// Save game path base.
    /// </summary>
    public enum SaveGamePath
    {
        /// <summary>
        /// Selects which Unity application path saved files are placed under.
        /// </summary>
        PersistentDataPath,
        DataPath
    }

}
