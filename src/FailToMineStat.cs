// A material the player failed to mine with one tool, and whether that objective is done.
public class FailToMineStat
{
    public VoxelMaterial material;
    public bool completed;

    public bool IsCompleted()
    {
        return completed;
    }
}
