// How an element search went.
public enum PickupableElementQueryResult
{
    Successful,
    Failed,
}
