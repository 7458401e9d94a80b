/*
 * Measures elapsed wall-clock seconds since the start time passed to the constructor, reading
 * DateTime.Now on each call.
 */
using System;

public class OfflinePlayTime : IPlayTime {
    DateTime StartTime;

    public OfflinePlayTime(DateTime start_time) {
        this.StartTime = start_time;
    }

    public float Get_DeltaTime() {
        TimeSpan timeSpan = DateTime.Now - this.StartTime;
        return (float)timeSpan.TotalSeconds;
    }
}
