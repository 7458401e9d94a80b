/*
 * Holds a time limit in seconds and makes new instances stepped by 10 within 10 to 990;
 * Is_LimitOver reports true only when the elapsed seconds strictly exceed it.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class LimitTime: MonoBehaviour{
    float value;
    public float Value { get { return this.value; } }
    private const float MAX = 990;
    private const float MIN = 10;
    private const float delta = 10f;

    public LimitTime(float limittime) {
        if(limittime < 0) {
            Debug.LogError(nameof(limittime));
        }
        this.value = limittime;
    }

    public LimitTime TryValueUp() {
        // At a bound the current value is returned unchanged rather than clamped, e.g. 990 stays
        // 990 going up and 10 stays 10 going down.
        if (value + delta > MAX) {
            return new LimitTime(value);
        }
        else {
            return new LimitTime(value + delta);
        }
    }

    public LimitTime TyrValueDown() {
        if (value - delta < MIN) {
            return new LimitTime(value);
        }
        else {
            return new LimitTime(value - delta);
        }
    }

    public bool Is_LimitOver(float deltatime) {
        return deltatime > this.value;
    }
}
