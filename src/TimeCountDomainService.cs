/*
 * Steps the room's time limit up or down by 10 seconds, clamped to the 30 to 180 range.
 */
using UnityEngine;

public class TimeCountDomainService : MonoBehaviour
{
    public const float min_TimeCount = 30f;
    public const float max_TimeCount = 180f;
    private const float delta_Value = 10f;

    public void TimeLimitUp()
    {
        // For example, a stored 175 plus 10 gives 185, saved as 180; with nothing stored, the
        // default of 60 becomes 70.
        float limit = TimeLimitExtensions.Get_TimeLimit() + delta_Value;
        Debug.Log(limit);
        TimeLimitExtensions.Set_TimeLimit(
            Mathf.Clamp(
            limit,
            min_TimeCount , max_TimeCount
        ));
    }

    public void TimeLimitDown()
    {
        float limit = TimeLimitExtensions.Get_TimeLimit() - delta_Value;
        Debug.Log(limit);
        TimeLimitExtensions.Set_TimeLimit(
            Mathf.Clamp(
            limit,
            min_TimeCount, max_TimeCount
        ));
    }
}
