// Items gained by replacing machines with an upgraded kind.
public class ItemUpgradedEvent
{
    public ResourceInfo item;

    public int count;

    public ItemUpgradedEvent(ResourceInfo item, int count)
    {
        this.item = item;
        this.count = count;
    }
}
