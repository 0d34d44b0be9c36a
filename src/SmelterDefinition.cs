/*
 * Defines the smelter machine type. It wires the resource container so that resources are added to
 * inventory 0 and resources are given and taken from inventory 1. It also builds each new
 * instance's inventories from inventorySizes, and each inventory has columns times rows slots,
 * capped per stack at maxStackSize.
 */
using UnityEngine;

/// <summary>
/// The smelter: an input inventory (ores) and an output inventory (ingots), each of
/// inventorySizes[i] (columns by rows) slots; it uses power.
/// </summary>
public class SmelterDefinition : MachineDefinition<SmelterInstance, SmelterDefinition>
{
    public int maxStackSize = 100;

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.SMELTER;
    }

    public override FunctionContainerForMachineInstance<SmelterInstance> CreateResourceContainerImplementation()
    {
        var funcs = new FunctionContainerForMachineInstance<SmelterInstance>();
        funcs.addResources = funcs.CreateAddResources(0);
        funcs.validateAddResources = funcs.CreateValidateAddResources(0);
        funcs.canGiveAnyResource = funcs.CreateCanGiveAnyResource(1);
        funcs.canGiveResources = funcs.CreateCanGiveResources(1);
        funcs.takeAvailableRes = funcs.CreateTakeAvailableRes(1);
        funcs.takeAll = funcs.CreateTakeAll(1);
        funcs.peekResourcesToTake = funcs.CreatePeekResourcesToTake(1);
        // Unlike the other factories, the deconstruct one takes no inventory index.
        funcs.getAllResourcesOnDeconstruct = funcs.CreateGetAllResourcesOnDeconstruct();
        funcs.getCurEfficiency = funcs.CreateGetCurEfficiency(true);
        funcs.hasInit = true;
        return funcs;
    }

    public override void InitInstance(ref SmelterInstance newInstance)
    {
        // Builds one inventory per inventorySizes entry, e.g. (4, 2) gives 8 slots holding up to
        // maxStackSize (100 by default) each.
        newInstance.commonInfo.inventories = new Inventory[inventorySizes.Count];
        for (int i = 0; i < inventorySizes.Count; i++)
            newInstance.commonInfo.inventories[i] = new Inventory(inventorySizes[i].x * inventorySizes[i].y, maxStackSize);
    }
}
