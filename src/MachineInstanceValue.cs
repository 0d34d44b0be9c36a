using System;

/// <summary>
/// The special value a machine definition carries for its instances, copied on copy/paste.
/// </summary>
[Serializable]
public class MachineInstanceValue
{
    public float value;

    /// <summary>
    /// The kinds of value the type's instances carry.
    /// </summary>
    public MachineInstanceValueType types;

    public void CloneFrom(MachineInstanceValue src)
    {
        value = src.value;
    }
}
