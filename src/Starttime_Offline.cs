/*
 * Keeps one process-wide offline start time in a static field, where the default DateTime means no
 * start has been set.
 */
using System;

public class Starttime_Offline {
    static DateTime startTime;

    public static void SetStartTimeStamp() {
        startTime = System.DateTime.Now;
    }

    public static bool Get_IsSetStarttime() {
        // False until SetStartTimeStamp is called.
        return startTime != default(DateTime);
    }

    public static DateTime Get_StartTimeStamp() {
        return startTime;
    }

}
