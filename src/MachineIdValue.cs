/// <summary>
/// Machine ids as the capability tables in CommonMachineInfo name them, in MachineTypeEnum order.
/// </summary>
public enum MachineIdValue
{
    None,
    Assembler,
    Storage_Chest,
    Smelter,
    System_PowerGenerator,
    System_PowerTransmitter,
    BasicTransportConveyor,
    BasicTransportConveyorLift,
    BasicTransportDispenser,
    BasicTransportMerger,
    BasicTransportSplitter,
    FarmPlot,
    FarmableSpot,
    WaterPump
}
