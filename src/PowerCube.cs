using System.Collections.Generic;

// Grid cells of machines that get power through a cube, with the network id.
public static class PowerCube
{
    public static Dictionary<int, int> machinesWithCubePower = new Dictionary<int, int>();
}
