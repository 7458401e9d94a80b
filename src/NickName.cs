/// <summary>
/// The player's name: what the name keyboard saved under "PlayerName".
/// </summary>
public static class NickName
{
    const string Key = "PlayerName";

    public static string Get_Value()
    {
        string val = BayatGames.SaveGameFree.SaveGame.Load<string>(Key, "");
        // The keyboard saves "" for an empty entry and shows this run's default name instead;
        // with no keyboard (no default name drawn) the name is "Player".
        if (val != "") return val;
        return PlayerNameManager.DefaultName != "" ? PlayerNameManager.DefaultName : "Player";
    }
}
