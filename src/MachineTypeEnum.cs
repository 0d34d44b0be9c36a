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
    FILTER_INSERTER
}
