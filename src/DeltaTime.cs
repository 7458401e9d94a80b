/*
 * Measures wall-clock time since a start moment against a limit, reading DateTime.Now on every
 * call, so successive calls return changing values.
 */
using UnityEngine;
using System;

public class DeltaTime
{
    private DateTime startTime;
    private TimeSpan timeLimit;

    public DeltaTime(DateTime start , TimeSpan time_limite)
    {
        startTime = start;
        timeLimit = time_limite;
    }

    public float Get_ElapsedTime()
    {
        TimeSpan result = DateTime.Now - startTime;
        return (float) result.TotalSeconds;
    }

    public float Get_Remaining()
    {
        TimeSpan elapsed = DateTime.Now - startTime;
        TimeSpan remaining = timeLimit - elapsed;

        // Clamped so IsTimeLimit can compare exactly with zero, e.g. a 60 s limit read at 75 s
        // gives 0 rather than -15.
        if (remaining.TotalSeconds < 0) remaining = new TimeSpan(0, 0, 0);
        return (float)remaining.TotalSeconds;
    }

    public bool IsTimeLimit()
    {
        return (Get_Remaining() == 0f);
    }

    public float Get_Rate()
    {
        // Not clamped: 90 s into a 60 s limit gives 1.5.
        return (float)((DateTime.Now - startTime).TotalSeconds) / (float)timeLimit.TotalSeconds;
    }
}
