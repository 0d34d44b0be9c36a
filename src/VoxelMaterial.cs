/// <summary>
/// A kind of terrain voxel (rock, ore, ...).
/// </summary>
public class VoxelMaterial : UniqueIdScriptableObject
{
}
