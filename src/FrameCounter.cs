using System.Collections.Generic;
using UnityEngine;

// Counts how often a named piece of work runs in one frame.
public static class FrameCounter
{
    // Per key: the frame of its last run and how often it ran in that frame.
    static readonly Dictionary<string, (int frame, int count)> runs = new Dictionary<string, (int frame, int count)>();

    // Marks one run of key; true while the runs this frame do not exceed max.
    public static bool MarkAndRunMax(string key, int max)
    {
        var frame = Time.frameCount;

        if (!runs.TryGetValue(key, out var run) || run.frame != frame)
            run = (frame, 0);

        run.count++;
        runs[key] = run;
        return run.count <= max;
    }
}
