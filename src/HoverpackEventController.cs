// Whether the hoverpack was used, from the quest system's record of this frame.
public class HoverpackEventController
{
    public static HoverpackEventController Instance { get; } = new HoverpackEventController();

    public int hitEventCount
    {
        get
        {
            PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
            return questSystem != null && questSystem.DidUseHoverpackThisFrame ? 1 : 0;
        }
    }
}
