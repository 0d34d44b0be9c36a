using System;

// Terrain manipulator mode that levels the terrain at the aimed height.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_FlattenMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Flatten;
}
