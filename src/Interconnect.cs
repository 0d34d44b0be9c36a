using System.Collections.Generic;

// Grid cells of machines that get power through a interconnect, with the network id.
public static class Interconnect
{
    public static Dictionary<int, int> machinesWithInterconnectPower = new Dictionary<int, int>();
}
