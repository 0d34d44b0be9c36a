// Every unlock of the game, in tech tree order.
public class UnlockReferenceList
{
    public static UnlockReferenceList Instance { get; } = new UnlockReferenceList();

    public Unlock[] unlockList => GameDefines.instance.unlocks.ToArray();
}
