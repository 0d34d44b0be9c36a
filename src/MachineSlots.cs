using System.Collections.Generic;

// Ids of the scan targets the player has scanned.
public static class MachineSlots
{
    public static HashSet<string> scanned = new HashSet<string>();
}
