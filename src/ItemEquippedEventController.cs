// Answers whether an item was equipped, from the quest system's record of this frame's equips.
public class ItemEquippedEventController
{
    public static ItemEquippedEventController Instance { get; } = new ItemEquippedEventController();

    public bool CheckForItem(ResourceInfo item)
    {
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        return questSystem != null && questSystem.HasEquippedItem(item);
    }
}
