/*
 * Static access to the room-wide time limit in Photon room properties: Value falls back to 180
 * when the property is missing or not a float, and Add and Down step it by 10 within 10 to 990.
 */
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;

public class RoomPropaty_LimitTime : MonoBehaviour {
    public static string PropatyKey { get; } = "LimitTime";

    public static float Default_LimitTime { get; } = 180f;
    static float Delta = 10f;
    static float MIN = 10;
    static float MAX = 990;

    public static float Value {
        get {
            return PhotonNetwork.CurrentRoom.CustomProperties[PropatyKey] is float ? (float)PhotonNetwork.CurrentRoom.CustomProperties[PropatyKey] : Default_LimitTime;
        }
    }

    public static void Add() {
        float now_value = Value;
        now_value = now_value + Delta;
        // A step that would leave the range writes nothing, e.g. 990 + 10 = 1000 or 10 - 10 = 0.
        if (now_value > MAX) {
            return;
        }
        Set_LimitTime(now_value);
    }

    public static void Down() {
        float now_value = Value;
        now_value = now_value - Delta;
        if (now_value < MIN) {
            return;
        }
        Set_LimitTime(now_value);
    }

    public static void Set_LimitTime(float value) {
        Hashtable setValue = new Hashtable();
        setValue[PropatyKey] = value;
        PhotonNetwork.CurrentRoom.SetCustomProperties(setValue);
    }

}
