/// <summary>
/// A MachineInstanceList seen without its instance type.
/// </summary>
public interface IMachineList
{
    int NumAllocated { get; }

    IMachineDefinition GetSourceDef();

    /// <summary>
    /// The in modifier passes the index by readonly reference; the method cannot change it.
    /// </summary>
    bool IsValidIndex(in int index);

    /// <summary>
    /// Returns a ref, so writes through it change the referenced info rather than a copy.
    /// </summary>
    ref CommonMachineInfo GetCommonInfo(int index);

    void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw);

    void MarkCollisionForRebuild(in int itemIndex);

    void MarkHologramChange(in GenericMachineInstanceRef machineRef);

    void UpdateAll(bool shouldElapseTime, bool isRefresh);

    void SaveAll(SaveState saveData);
}
