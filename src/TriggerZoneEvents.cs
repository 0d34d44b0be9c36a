// Trigger-zone state by tag, as the quest system records it.
public static class TriggerZoneEvents
{
    public static bool OnEnterTriggerZone(string tag)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        // The && stops at a null quest system, so the query gives false before one exists instead
        // of throwing.
        return questSystem != null && questSystem.HasEnteredTriggerZone(tag);
    }

    public static bool OnStayTriggerZone(string tag)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        // Same guard; each call reads the current instance, so no result is cached between calls.
        return questSystem != null && questSystem.InTriggerZone(tag);
    }

    public static bool OnExitedTriggerZone(string tag)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        return questSystem != null && questSystem.HasExitedTriggerZone(tag);
    }
}
