/*
 * Maps a value linearly from one range to another, and clamps a value into a range.
 */
using UnityEngine;

public class SpringUtil
{
    public static float MapValueFromRangeToRange(float value, float fromLow, float fromHigh, float toLow, float toHigh)
    {
        float fromRangeSize = fromHigh - fromLow;
        float toRangeSize = toHigh - toLow;
        // For example, 5 in 0..10 mapped to 100..200 gives 0.5 * 100 + 100 = 150. Values outside
        // the source range map outside the target range.
        float valueScale = (value - fromLow) / fromRangeSize;
        return toLow + (valueScale * toRangeSize);
    }

    public static float Clamp(float value, float low, float high)
    {
        return Mathf.Min(Mathf.Max(value, low), high);
    }
}
