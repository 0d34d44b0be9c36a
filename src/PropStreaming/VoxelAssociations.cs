namespace PropStreaming
{
    /// <summary>
    /// The voxels a prop rests on.
    /// </summary>
    public class VoxelAssociations
    {
    }
}
