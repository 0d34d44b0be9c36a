using System;

/// <summary>
/// Tells listeners a machine was placed, with the number of player-built machines now standing,
/// and counts what stands, read from the machine manager's lists.
/// </summary>
public static class ObjectPlacedEventController
{
    public static event Action<int> OnObjectPlacedEvent;

    public static int PlacedMachineCount => Count(null, BuilderInfo.SnapObjectType.All, false);

    /// <summary>
    /// Voxel counts are the summed footprint areas (a 5x5 floor counts 25).
    /// </summary>
    public static int PlacedWallVoxelCount => Count(null, BuilderInfo.SnapObjectType.Wall, true);

    public static int PlacedFloorVoxelCount => Count(null, BuilderInfo.SnapObjectType.Floor, true);

    public static int PlacedRoofVoxelCount => Count(null, BuilderInfo.SnapObjectType.Ceiling, true);

    public static int GetPlacedTargetMachineCount(BuilderInfo info)
    {
        return info == null ? PlacedMachineCount : Count(info, BuilderInfo.SnapObjectType.All, false);
    }

    public static void RaisePlaced()
    {
        OnObjectPlacedEvent?.Invoke(PlacedMachineCount);
    }

    /// <summary>
    /// Live, non-fake machines built from info (any when null) whose object type has a flag of
    /// types; each counts 1, or its footprint area when countArea.
    /// </summary>
    static int Count(BuilderInfo info, BuilderInfo.SnapObjectType types, bool countArea)
    {
        int count = 0;
        if (MachineManager.instance == null)
            return count;
        foreach (var list in MachineManager.instance.machineLists)
        {
            if (list == null)
                continue;
            for (int i = 0; i < list.NumAllocated; i++)
            {
                if (!list.IsValidIndex(i))
                    continue;
                ref var common = ref list.GetCommonInfo(i);
                if (common.isFake || (info != null && common.myBuilderInfo != info))
                    continue;
                if (types != BuilderInfo.SnapObjectType.All && (common.myBuilderType & types) == 0)
                    continue;
                count += countArea ? common.myGrid.occupiedArea : 1;
            }
        }
        return count;
    }
}
