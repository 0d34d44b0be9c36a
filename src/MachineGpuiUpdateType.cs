using System;

/// <summary>
/// GPUI layer flags: bit j selects layer j of a machine type. Bits from the main/expansion start
/// indices up are per-part mesh flags, so the type is 64 bits wide.
/// </summary>
[Flags]
public enum MachineGpuiUpdateType : long
{
    None = 0,
    OncePerSecond = 1L << 0,
    Inventory0 = 1L << 1,
    Inventory1 = 1L << 2,
    Expansion = 1L << 3,
    Everything = -1L
}
