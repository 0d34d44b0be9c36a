using Unity.Collections;

/// <summary>
/// Occlusion culling by map chunk of 10 by 10 voxels.
/// </summary>
public static class CullingChunkHelpers
{
    public static NativeArray<bool> IsChunkVisible = new NativeArray<bool>(0, Allocator.Persistent);
    public static NativeList<int> VisibleIndices = new NativeList<int>(0, Allocator.Persistent);
}
