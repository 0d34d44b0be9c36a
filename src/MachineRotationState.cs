using System;

/// <summary>
/// A requested yaw (degrees) waiting to be applied to the machine.
/// </summary>
[Serializable]
public struct MachineRotationState
{
    public int newYawRot;
}
