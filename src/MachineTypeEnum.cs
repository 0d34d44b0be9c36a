/// <summary>
/// The machine kinds. The order matches MachineIdValue, so CastToMachineIdValue is a plain cast;
/// kinds after WATER_PUMP have no id value of their own.
/// </summary>
public enum MachineTypeEnum
{
    NONE,
    ASSEMBLER,
    CHEST,
    SMELTER,
    POWER_GENERATOR,
    POWER_TRANSMITTER,
    CONVEYOR,
    CONVEYOR_LIFT,
    DISPENSER,
    MERGER,
    SPLITTER,
    FLOOR,
    PLANTER,
    WATER_PUMP,
    HARVESTER,
    FILTER_INSERTER,
    // The player's own inventory, where the inventory screens treat it as a machine.
    Player,
    // Kinds the quest conditions look for.
    PowerCube,
    Axle,
    Interconnect,
    TransitDepot,

    // Names the menus use for the same kinds.
    Assembler = ASSEMBLER,
    BioPlanter = PLANTER,
    Chest = CHEST,
    Generator = POWER_GENERATOR,
    Furnace = SMELTER,
    WorkBench = ASSEMBLER,
    None = NONE
}
