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
        newInstance.commonInfo.inventories = new[] { new Inventory(size.x * size.y, maxStackSize) };
    }

    public override void RotateBy(ref ChestInstance inst, int amount)
    {
        ref var grid = ref inst.commonInfo.myGrid;
        grid.yaw = ((grid.yaw + 90 * amount) % 360 + 360) % 360;
        InitGridInfo(ref grid, inst.commonInfo.variationIndex, false);
    }

    public override bool CanChangeVariant(ref ChestInstance inst)
    {
        return hasVariations;
    }

    public override void ChangeVariant(ref ChestInstance inst, int variationIndex)
    {
        inst.commonInfo.variationIndex = variationIndex;
    }

    public override MachineInstanceList<ChestInstance, StorageChestDefinition> GenerateMachineList()
    {
        return new MachineInstanceList<ChestInstance, StorageChestDefinition>();
    }

    public override StreamedHologramData GenerateUnbuiltHologramData()
    {
        return new StreamedHologramData();
    }

    /// <summary>
    /// Erases the machine and builds the replacement in its place with the same yaw.
    /// </summary>
    public override GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex)
    {
        if (!machineToReplace.IsValidInstance())
            return default;
        var grid = machineToReplace.myCommon.myGrid;
        machineToReplace.list.GetSourceDef().EraseMachine(machineToReplace.index);
        return replacementBuilderInfo.BuildGenericHelper(grid.yaw, grid.voxelPos, replacementMachineId, true, false, replacementVariationIndex);
    }
}
