/*
 * Static checks of both analog sticks' axes, read from redInput, against a shared threshold, plus
 * input timing constants. A stick counts as over threshold when either of its axes is.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class JoystickHelper
{
    public const float longWait = 0.24f;
    public const float shortWait = 0.1f;
    /// <summary>
    /// An axis counts as deflected when its absolute value is at least 0.1, so 0.1 itself passes.
    /// </summary>
    public const float threshold = 0.1f;
    public const float repeatDelay = 0.3f;
    public const float repeatSpeed = 0.15f;

    /// <summary>
    /// True when either axis of the left stick is at or over the threshold.
    /// </summary>
    public static bool stick1OverThreshold
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return stick1OverThreshold_x || stick1OverThreshold_y; }
    }
    public static bool stick1OverThreshold_x
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return Mathf.Abs(redInput.LeftStickX) >= threshold; }
    }
    public static bool stick1OverThreshold_y
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return Mathf.Abs(redInput.LeftStickY) >= threshold; }
    }
    public static bool stick2OVerThreshold
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return stick2OverThreshold_x || stick2OverThreshold_y; }
    }
    public static bool stick2OverThreshold_x
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return Mathf.Abs(redInput.RightStickX) >= threshold; }
    }
    public static bool stick2OverThreshold_y
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return Mathf.Abs(redInput.RightStickY) >= threshold; }
    }

    public static Direction_4Way curDirection
    {
        // Always returns None; no stick input is read.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return Direction_4Way.None; }
    }

}
