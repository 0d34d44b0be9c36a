/*
 * Bit flags for a machine instance's persistent state; isActive is bit 0.
 */
using System;

[Flags]
public enum MachineInstancePersistentState
{
    None = 0,
    isActive = 1
}
