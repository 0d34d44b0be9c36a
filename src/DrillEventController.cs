// Materials the drill failed to mine.
public class DrillEventController : FailToMineEventController
{
    public static DrillEventController Instance { get; } = new DrillEventController();
}
