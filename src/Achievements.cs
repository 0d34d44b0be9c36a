using System;

// Achievement progress: game events are passed on to whoever tracks achievements.
public static class Achievements
{
    public static event Action<object> onEvent;

    public static void TriggerAchievementEvent(ItemUpgradedEvent e)
    {
        onEvent?.Invoke(e);
    }

    public static void TriggerAchievementEvent(ItemConsumedEvent e)
    {
        onEvent?.Invoke(e);
    }
}
