using System;

/// <summary>
/// State is the upgrade level; 0 means not upgraded.
/// </summary>
[Serializable]
public struct MachineUpgradeState
{
    public bool hasExpansion;
    public int State;
}
