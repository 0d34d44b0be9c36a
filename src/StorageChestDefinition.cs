using UnityEngine;

/// <summary>
/// The storage chest: one inventory of inventorySizes[0] (columns by rows) slots, which inserters
/// both fill and empty.
/// </summary>
public class StorageChestDefinition : MachineDefinition<ChestInstance, StorageChestDefinition>
{
    public int maxStackSize = 100;

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.CHEST;
    }

    public override FunctionContainerForMachineInstance<ChestInstance> CreateResourceContainerImplementation()
    {
        var funcs = new FunctionContainerForMachineInstance<ChestInstance>();
        funcs.addResources = funcs.CreateAddResources(0);
        funcs.validateAddResources = funcs.CreateValidateAddResources(0);
        funcs.canGiveAnyResource = funcs.CreateCanGiveAnyResource(0);
        funcs.canGiveResources = funcs.CreateCanGiveResources(0);
        funcs.takeAvailableRes = funcs.CreateTakeAvailableRes(0);
        funcs.takeAll = funcs.CreateTakeAll(0);
        funcs.peekResourcesToTake = funcs.CreatePeekResourcesToTake(0);
        funcs.getAllResourcesOnDeconstruct = funcs.CreateGetAllResourcesOnDeconstruct();
        funcs.getCurEfficiency = funcs.CreateGetCurEfficiency(false);
        funcs.hasInit = true;
        return funcs;
    }

    public override void InitInstance(ref ChestInstance newInstance)
    {
        var size = inventorySizes != null && inventorySizes.Count > 0 ? inventorySizes[0] : invSizeOutput;
        // A chest's slot count can be limited from its screen; a new one can use all its slots.
        newInstance.commonInfo.inventories = new[] { new Inventory(size.x * size.y, maxStackSize) { capacityUpgradable = true, storageLimit = size.x * size.y } };
    }
}
