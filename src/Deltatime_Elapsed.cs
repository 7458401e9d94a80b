/*
 * Measures wall-clock seconds since a given start; each Value read recomputes them from
 * DateTime.Now.
 */
using UnityEngine;

public class Deltatime
{
    public readonly System.DateTime StartTime;
    public Deltatime(System.DateTime startTime)
    {
        StartTime = startTime;
    }

    public double Value
    {
        get { return (System.DateTime.Now - StartTime).TotalSeconds; }
    }
}
