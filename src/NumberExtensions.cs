using UnityEngine;

public static class NumberExtensions
{
    /// <summary>
    /// The number as text. A count that overflowed past int.MaxValue wraps below zero; unless
    /// negatives are meant, it shows as the maximum.
    /// </summary>
    public static string ToStringAccountForOverflow(this int value, bool allowNegative = false)
    {
        return (value < 0 && !allowNegative ? int.MaxValue : value).ToString();
    }

    public static int FloorToInt(this float value)
    {
        return Mathf.FloorToInt(value);
    }
}
