// One smelter's output of one resource (kept in RelicStats).
public class SmelterStats
{
    public ResourceInfo resource;
    public int amountSmelted;
}
