using System;

/// <summary>
/// A typed ref to a machine in its list, taken from the instance's own generic ref.
/// </summary>
[Serializable]
public struct MachineInstanceRef<T> where T : struct, IMachineInstance<T>
{
    public GenericMachineInstanceRef genericRef;

    public MachineInstanceRef(ref T inst)
    {
        genericRef = inst.myCommon.myGenericRef;
    }
}
