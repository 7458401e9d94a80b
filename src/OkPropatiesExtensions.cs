/*
 * Reads and writes a boolean OK flag in a Photon player's custom properties.
 */
using Photon.Realtime;
using ExitGames.Client.Photon;

public static class OkPropatiesExtensions
{
    private  const string OKPropaty_Key = "OKPropaty";

    public static bool Get_IsOK(this Player player)
    {
        object value = player.CustomProperties[OKPropaty_Key];
        // A missing key or a non-bool value reads as false.
        if (!(value is bool))
        {
            return false;
        }
        return (bool)value;
    }

    public static void Set_IsOK(this Player player, bool is_ok)
    {
        // Only this key is sent, so the player's other custom properties are left as they are.
        Hashtable propatys = new Hashtable();

        propatys[OKPropaty_Key] = is_ok;
        player.SetCustomProperties(propatys);
    }

    public static string Get_KEY { get { return OKPropaty_Key; } }
}
