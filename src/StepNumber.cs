/*
 * Immutable step count in 10..50, moved by 10. TryUp and TryDown return a new instance and leave
 * the value unchanged when a step would cross a bound.
 */
using UnityEngine;

public class StepNumber
{
    private readonly int value;
    private readonly int MAX = 50;
    private readonly int MIN = 10;
    private readonly int delta = 10;

    public StepNumber(int number)
    {
        if (number < 0)
        {
            // Only logs; a negative value is still kept.
            Debug.LogError("number");
        }
        this.value = number;
    }

    public StepNumber TryUp()
    {
        // For example, 50 stays 50, while 40 becomes 50.
        if (this.value + delta > MAX)
        {
            return new StepNumber(value);
        }
        return new StepNumber(this.value + delta);
    }

    public StepNumber TryDown()
    {
        // For example, 20 becomes 10, while 10 stays 10.
        if (this.value - delta < MIN)
        {
            return new StepNumber(value);
        }
        return new StepNumber(this.value - delta);
    }

    public int Value => value;
}
