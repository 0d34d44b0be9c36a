using System.Diagnostics.CodeAnalysis;

/// <summary>
/// A machine instance struct. myCommon is a ref into the struct, so writes through it reach the
/// stored instance; the other members only read and have default bodies built on it.
/// </summary>
public interface IMachineInstance<T> : IUntypedMachineInstance where T : struct, IMachineInstance<T>
{
    [UnscopedRef]
    ref CommonMachineInfo myCommon { get; }

    void CopyFrom(in T src);

    CommonMachineInfo common => myCommon;

    PowerInfo power => myCommon.myPowerInfo;

    IMachineDefinition def => myCommon.typeIndex.GetDefinition();

    bool hasInventories => myCommon.resHolders != null && myCommon.resHolders.Length > 0;

    Inventory inventory => hasInventories ? myCommon.resHolders[0] : null;

    /// <summary>
    /// An instance holds one row of inventories, so index is not used; inventoryNum picks one.
    /// </summary>
    Inventory GetInventory(int index, int inventoryNum)
    {
        return myCommon.resHolders[inventoryNum];
    }
}

/// <summary>
/// A machine instance stored in a MachineInstanceList and defined by a V.
/// </summary>
public interface IMachineInstance<T, V> : IMachineInstance<T>
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
    [UnscopedRef]
    ref MachineRotationState rotation { get; }

    MachineUpgradeState upgrade { get; }

    /// <summary>
    /// One simulation tick; wasJustRebuilt tells the list the machine was rebuilt this tick.
    /// </summary>
    void UpdateMachine(ref StreamedMachineData<T, V> visData, bool shouldElapseTime, out bool wasJustRebuilt);

    /// <summary>
    /// Empties the machine's inventories into the player's when it is removed without the erase
    /// animation, as a belt's deconstruct gives back its items.
    /// </summary>
    void DropResources()
    {
        if (myCommon.resHolders == null)
            return;
        foreach (var inv in myCommon.resHolders)
            if (inv != null)
                foreach (var stack in inv.TakeAll())
                    PlayerInventory.Instance.AddResourceToInventory(stack.resId, stack.count);
    }
}
