using System.Collections.Generic;
using Unity.Mathematics;

/// <summary>
/// A machine definition seen without its instance type.
/// </summary>
public interface IMachineDefinition
{
    MachineTypeEnum typeIndex { get; }

    MachineDefinitionData myDef { get; }

    MachineInstanceValue instanceValue { get; }

    /// <summary>
    /// Grid cell to the id of the instance occupying it.
    /// </summary>
    Dictionary<int3, uint> listOfMachines { get; }

    void EraseMachine(int index);

    int GiveMeAnIndex(ref GridInfo gridInfo, ref CommonMachineInfo commonInfo);

    Inventory GetInventory(int index, int inventoryNum);

    ref GridInfo GetGridInfo(int index);

    float GetModifiers(int resId);

    float GetConsumeRatePower(float modifier);
}
