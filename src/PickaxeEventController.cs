// Materials the pickaxe failed to mine.
public class PickaxeEventController : FailToMineEventController
{
    public static PickaxeEventController Instance { get; } = new PickaxeEventController();
}
