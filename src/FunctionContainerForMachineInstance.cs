/*
 * Bundles per-type delegates for inventory and efficiency operations on a machine instance of type
 * T. Each Create method captures the slot numbers it is given and returns a lambda. The lambda
 * reads the instance's inventory through GetInventory(0, slot) when it is called, so one container
 * can serve every instance of T.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

public struct FunctionContainerForMachineInstance<T> where T : struct, IMachineInstance<T>
{
    public delegate void RefreshInventoryStateDel(ref T me);
    public delegate bool AddResourcesDel(ref T me, int resId, out int remainder, int count = 1);
    public delegate bool ValidateAddResourcesDel(ref T me, int resId, int inventoryIndex, out int slot, AddResourceValidationType validationType);
    public delegate bool CanGiveAnyResourceDel(ref T me);
    public delegate bool CanGiveResourcesDel(ref T me, int resId, int count = 1);
    public delegate bool CanTakeResourceDel(ref T me, int resId);
    public delegate ResourceStack RemoveResourcesDel(ref T me, ResourceInfo info, int count = 1);
    public delegate bool TakeAvailableResDel(ref T me, out ResourceStack stack, in Vector3Int takePos, int filterType = -1, int maxCount = 1);
    public delegate List<ResourceStack> TakeAllDel(ref T me);
    public delegate List<ResourceStack> PeekResourcesToTakeDel(ref T me);
    public delegate List<ResourceStack> GetAllResourcesOnDeconstructDel(ref T me);
    public delegate float GetCurEfficiencyDel(ref T me);
    public bool hasInit;
    public RefreshInventoryStateDel refreshInventoryState;
    public AddResourcesDel addResources;
    public ValidateAddResourcesDel validateAddResources;
    public CanGiveAnyResourceDel canGiveAnyResource;
    public CanGiveResourcesDel canGiveResources;
    public TakeAvailableResDel takeAvailableRes;
    public TakeAllDel takeAll;
    public PeekResourcesToTakeDel peekResourcesToTake;
    public GetAllResourcesOnDeconstructDel getAllResourcesOnDeconstruct;
    public GetCurEfficiencyDel getCurEfficiency;



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public CanGiveResourcesDel CreateCanGiveResources(int outputInventorySlot)
    {
        return (ref T me, int resId, int count) => {
            // Counts of 4 or more pass true as the second argument of HasSpaceFor.
            return me.GetInventory(0, outputInventorySlot).HasSpaceFor(resId, count >= 4, count);
        };
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public CanGiveAnyResourceDel CreateCanGiveAnyResource(int outputInventorySlot)
    {
        return (ref T me) => {
            // A machine without inventories always reports that it can give.
            return !me.hasInventories || !me.GetInventory(0, outputInventorySlot).isEmpty;
        };
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TakeAvailableResDel CreateTakeAvailableRes(int outputInventorySlot)
    {
        return (ref T me, out ResourceStack stack, in Vector3Int takePos, int filterType, int maxCount) => {

            return me.GetInventory(0, outputInventorySlot).TryTake(takePos, out stack, filterType, maxCount);
        };
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public AddResourcesDel CreateAddResources(int inputInventorySlot, int fuelInventorySlot = -1)
    {
        // Without a separate fuel slot, both inventory lookups below use the input slot.
        if(fuelInventorySlot == -1)
        {
            fuelInventorySlot = inputInventorySlot;
        }
        return (ref T me, int resId, out int remainder, int count) => {
            var fallbackInv = me.GetInventory(0, inputInventorySlot);
            var checkFuelInv = me.GetInventory(0, fuelInventorySlot);

            // The fuel inventory takes the resources if its check says it can, otherwise they go
            // to the input inventory, and TryAdd overwrites the remainder from the check. Example:
            // with fuel slot 2 and input slot 0, a resource that slot 2 refuses is added to slot
            // 0.
            Inventory inventory = checkFuelInv.CanTryAdd(resId, false, count, out remainder)
                ? checkFuelInv
                : fallbackInv;

            return inventory.TryAdd(resId, count >= 4, count, out remainder);
        };
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ValidateAddResourcesDel CreateValidateAddResources(int inputInventorySlot, int fuelInventorySlot = -1)
    {
        if (fuelInventorySlot == -1)
        {
            fuelInventorySlot = inputInventorySlot;
        }
        // Captured by the lambda as the limit for both validation paths.
        int fuelLimit = 10000000;
        return (ref T me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) => {
            var inv = me.GetInventory(0, fuelInventorySlot);

            // When the fuel slot holds a FuelInventoryWithStorage<int>, its answer is returned as
            // is, even false, without trying the input slot.
            if (inv is FuelInventoryWithStorage<int> fuelInv)
            {
                return fuelInv.ValidateAddResource(out slotNum, resId, fuelLimit);
            }
            return me.GetInventory(0, inputInventorySlot).ValidateAddResource(out slotNum, resId, fuelLimit);
        };
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TakeAllDel CreateTakeAll(int outputInventorySlot)
    {
        return (ref T me) => { 
            return me.GetInventory(0, outputInventorySlot).TakeAll();
        };
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public PeekResourcesToTakeDel CreatePeekResourcesToTake(int outputInventorySlot)
    {
        return (ref T me) => { 
            return me.GetInventory(0, outputInventorySlot).PeekInventory(); 
        }; 
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public GetAllResourcesOnDeconstructDel CreateGetAllResourcesOnDeconstruct()
    {
        return (ref T me) => { 
            // Reads me.inventory rather than a numbered slot.
            return me.inventory.PeekInventory(); 
        }; 
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public GetCurEfficiencyDel CreateGetCurEfficiency(bool usePower)
    {
        // With usePower false the efficiency is always 1. Otherwise it is power input over the
        // consume rate for the machine's resource modifiers: input 50 and rate 200 give 0.25. A
        // zero rate gives infinity or NaN from float division rather than an exception.
        return (ref T me) => usePower
            ? (float)me.power.input/(float)me.def.GetConsumeRatePower(me.def.GetModifiers(me.common.resId))
            : 1f;
    }
}
