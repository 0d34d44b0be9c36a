using UnityEngine;

/// <summary>
/// A machine as the streaming and highlight code sees it, reached through its ref: where it
/// stands, how big it is, its highlight and its forced level of detail.
/// </summary>
public class StreamedMachineInstance : IStreamedMachineInstance
{
    public GenericMachineInstanceRef instRef;
    public bool isHighlighted;

    /// <summary>
    /// Level of detail forced on the machine, -1 for none.
    /// </summary>
    public int forcedLod = -1;

    public StreamedMachineInstance(GenericMachineInstanceRef instRef)
    {
        this.instRef = instRef;
    }

    public GenericMachineInstanceRef GenericInstance => instRef;

    public MachinePlacement machine
    {
        get
        {
            var grid = instRef.myCommon.myGrid;
            return new MachinePlacement { voxel = grid.voxelPos, transform = new WorldPoint { position = (Vector3)grid.voxelPos * GameLimits.gridElementSize } };
        }
    }

    /// <summary>
    /// The cells the machine covers; size is its footprint after rotation.
    /// </summary>
    public BoundsInt machineInfo
    {
        get
        {
            var common = instRef.myCommon;
            return GridSpreadHelpers.CalculateCurrentCellBoundsInt(instRef.TypeEnum, ref common);
        }
    }

    public StreamedMachineInstance streamingInstance => this;

    public void ResetMachineHighlight(bool immediate)
    {
        isHighlighted = false;
    }

    public void SetManualForceLod(int lod)
    {
        forcedLod = lod;
    }

    /// <summary>
    /// Streams the machine's visuals in again.
    /// </summary>
    public void Restream()
    {
        if (instRef.GetIsValidIndex())
            instRef.list.MarkHologramChange(instRef);
    }

    public struct MachinePlacement
    {
        public Vector3Int voxel;
        public WorldPoint transform;
    }

    public struct WorldPoint
    {
        public Vector3 position;
    }
}
