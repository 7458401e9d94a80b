/*
 * Holds the chosen character model name in a static field backed by SaveGameFree storage, with
 * "police" as the default.
 */
using UnityEngine;

public class MyCharacterModel : MonoBehaviour
{
    const string Key = "CharacterModelKey";
    const string Init_ModelName = "police";

    private static string value;

    private void Start()
    {
        value = BayatGames.SaveGameFree.SaveGame.Load<string>(Key, Init_ModelName);
    }

    public static void Set_Value(string model)
    {
        BayatGames.SaveGameFree.SaveGame.Save<string>(Key, model);
        value = model;
    }

    public static string Get_Value()
    {
        // Loads from storage when Start has not yet filled the field, without caching the result.
        return value ?? BayatGames.SaveGameFree.SaveGame.Load<string>(Key, Init_ModelName);
    }
}
