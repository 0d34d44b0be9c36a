// Whether the railrunner was used, from the quest system's record of this frame.
public class RailrunnerEventController
{
    public static RailrunnerEventController Instance { get; } = new RailrunnerEventController();

    public int hitEventCount
    {
        get
        {
            PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
            return questSystem != null && questSystem.DidUseRailrunnerThisFrame ? 1 : 0;
        }
    }
}
