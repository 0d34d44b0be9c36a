using System.Collections.Generic;
using UnityEngine;

// Counts how often a named piece of work runs in one frame.
public static class FrameCounter
{
    static readonly Dictionary<string, int> frames = new Dictionary<string, int>();
    static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

    // Marks one run of key; true while the runs this frame do not exceed max.
    public static bool MarkAndRunMax(string key, int max)
    {
        var frame = Time.frameCount;

        if (!frames.TryGetValue(key, out var lastFrame) || lastFrame != frame)
        {
            frames[key] = frame;
            counts[key] = 0;
        }

        counts[key]++;
        return counts[key] <= max;
    }
}
