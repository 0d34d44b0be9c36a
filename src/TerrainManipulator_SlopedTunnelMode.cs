using System;

// Terrain manipulator mode that digs a tunnel that slopes with the aim.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_SlopedTunnelMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.SlopedTunnel;
}
