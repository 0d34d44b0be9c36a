// Materials the charge failed to mine.
public class ChargeEventController : FailToMineEventController
{
    public static ChargeEventController Instance { get; } = new ChargeEventController();
}
