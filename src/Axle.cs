using System.Collections.Generic;

// Grid cells of machines that get power through a axle, with the network id.
public static class Axle
{
    public static Dictionary<int, int> machinesWithAxlePower = new Dictionary<int, int>();
}
