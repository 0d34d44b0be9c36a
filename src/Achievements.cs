// Achievement progress: the store stand-in tracks no achievements, so game events end here.
public static class Achievements
{
    public static void TriggerAchievementEvent(ItemUpgradedEvent e)
    {
    }

    public static void TriggerAchievementEvent(ItemConsumedEvent e)
    {
    }
}
