/*
 * Static access to the room's shared step count, stored as the "StepsToGoal" custom room property.
 * Add and Deduct move it in steps of 10 within 10..50, and Set writes it to the room through
 * Photon. Value reads it back, or gives 20 when it is unset.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class RoomPropaty_StepsToGoal : MonoBehaviour
{
    public static string PropatyKey { get; } = "StepsToGoal";
    public static int Default_StepCount { get; } = 20;

    private static int Delta = 10;
    private static int MIN = 10;
    private static int MAX = 50;

    public static void Add_StepCount()
    {
        int value = Value;
        value += Delta;

        // An out-of-range step is dropped, not clamped. For example, 50 + 10 = 60 > 50 leaves the
        // property untouched.
        if (value > MAX)
        {
            return;
        }
        Set_StepCount(value);
    }

    public static void Deduct_StepCount()
    {
        int value = Value;
        value -= Delta;

        if (value < MIN)
        {
            return;
        }
        Set_StepCount(value);
    }

    public static void Set_StepCount(int value)
    {
        Hashtable hash = new Hashtable();
        hash[PropatyKey] = value;
        PhotonNetwork.CurrentRoom.SetCustomProperties(hash);
    }

    public static int Value
    {
        get
        {
            int value;
            object o = PhotonNetwork.CurrentRoom.CustomProperties[PropatyKey];
            // A missing or non-int entry falls back to 20.
            if (o is int)
            {
                value = (int)o;
            }
            else
            {
                return Default_StepCount;
            }

            return value;
        }
    }
}
