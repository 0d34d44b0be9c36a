// Lookups shared across the game.
public static class GlobalFunctions
{
    // Resource by transferable id (a resource's id as a ushort); null for an unknown id.
    public static TransferableLookup lookupTransferableInfo = new TransferableLookup();

    public class TransferableLookup
    {
        public ResourceInfo this[ushort transferable] => ResourceInfo.Get(transferable);
    }
}
