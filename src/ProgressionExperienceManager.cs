using System.Collections.Generic;

// The world's running statistics, such as how many cave entrances charges have broken open.
public class ProgressionExperienceManager
{
    public static ProgressionExperienceManager instance { get; } = new ProgressionExperienceManager();

    public Dictionary<ProgressionTrackingValue, float> worldScores = new Dictionary<ProgressionTrackingValue, float>();

    public float GetWorldScore(ProgressionTrackingValue value)
    {
        return worldScores.TryGetValue(value, out float score) ? score : 0f;
    }
}
