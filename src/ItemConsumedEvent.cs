// Items used up, e.g. a coolant the terrain manipulator took.
public class ItemConsumedEvent
{
    public ResourceInfo item;

    public int count;

    public ItemConsumedEvent(ResourceInfo item, int count)
    {
        this.item = item;
        this.count = count;
    }
}
