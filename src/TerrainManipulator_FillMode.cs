using System;

// Terrain manipulator mode that fills the empty voxels of the current size at the aimed surface.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_FillMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Fill;
}
