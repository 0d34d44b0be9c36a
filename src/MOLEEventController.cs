// Materials the M.O.L.E. failed to mine.
public class MOLEEventController : FailToMineEventController
{
    public static MOLEEventController Instance { get; } = new MOLEEventController();
}
