using System;

/// <summary>
/// The kinds of special value a machine type's instances carry.
/// </summary>
[Flags]
public enum MachineInstanceValueType
{
    None = 0,
    Connector = 1,
    MiningDrill = 2,
    Pumpjack = 4
}
