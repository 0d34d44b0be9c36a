using System;

// Terrain manipulator mode that removes voxels of the current size at the aimed surface.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_SubtractMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Subtract;
}
