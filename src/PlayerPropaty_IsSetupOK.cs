/*
 * Stores and reads a per-player ready flag in Photon custom properties under the key "IsSetupOK".
 * Set sends a one-entry Hashtable. Value returns false when the entry is missing or isn't a bool.
 */
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;
public class PlayerPropaty_IsSetupOK : MonoBehaviour
{
    public static string Key { get; } = "IsSetupOK";
    public static void Set(Player player,bool value)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[Key] = value;
        player.SetCustomProperties(hashtable);
    }
    public static bool Value(Player player)
    {
        const bool defalutValue = false;
        var value = player.CustomProperties[Key];
        bool isSetUpOK;

        if(value is bool)
        {
            isSetUpOK = (bool)value;
        }
        else
        {
            return defalutValue;
        }

        return isSetUpOK;
    }
}
