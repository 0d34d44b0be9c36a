/*
 * A shared instance maps door configurations to repair levels, and CheckIsRepaired compares the
 * stored level against a required one.
 */
using System.Collections.Generic;

// The repair level each gate has been brought to.
public class MachineRepairedEventController
{
    public static MachineRepairedEventController Instance { get; } = new MachineRepairedEventController();

    public Dictionary<GatedDoorConfiguration, int> repairLevels = new Dictionary<GatedDoorConfiguration, int>();

    public int GetEventCount(GatedDoorConfiguration doorConfig, GenericMachineInstanceRef machineRef)
    {
        // A null door config, or one with no recorded level, counts as level 0.
        return doorConfig != null && repairLevels.TryGetValue(doorConfig, out int level) ? level : 0;
    }

    public bool CheckIsRepaired(GatedDoorConfiguration doorConfig, GenericMachineInstanceRef machineRef, int repairLevel)
    {
        // A required level of 0 passes even for a door with no recorded level.
        return GetEventCount(doorConfig, machineRef) >= repairLevel;
    }
}
