/*
 * A crafting condition that passes when
 * MachineResourceDepositEventController.CheckForResourceDeposition accepts the machine type,
 * resource and amount. ResourceAmountPair pairs a resource id with a running amount and acts as
 * its own IEqualityComparer. It matches and hashes by resourceId alone.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

[Serializable]
[ConditionCategory("Crafting")]
public class OnMachineResourceDesposit : SimpleIfCondition
{
    public override string name
    {
        get
        {
            // Only the resource and amount appear in the name; the machine type that Evaluate also
            // passes is not shown.
            return $"On crafting <size=30>{amount} {info.resourceAliasName}</size>";
        }
    }

    [SerializeField] public MachineTypeEnum type;
    [SerializeField] public ResourceInfo info;
    [SerializeField] public int amount;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return MachineResourceDepositEventController.Instance.CheckForResourceDeposition(type, info, amount);
    }
}

/// <summary>
/// If updated, need to update the code in <see cref="MachineResourceDepositEventController"/> 
/// </summary>
public class ResourceAmountPair: IEqualityComparer<ResourceAmountPair>
{
    public int resourceId;
    public int amount;

    // The quest system names the resource id uniqueId.
    public int uniqueId => resourceId;

    public ResourceAmountPair(int resourceId, int amount)
    {
        this.resourceId = resourceId;
        this.amount = amount;
    }

    /// <summary>
    /// Amounts are ignored: pairs (5, 10) and (5, 99) are equal and both hash to 5.
    /// </summary>
    public bool Equals(ResourceAmountPair x, ResourceAmountPair y)
    {
        return x.resourceId == y.resourceId;
    }

    public int GetHashCode(ResourceAmountPair obj)
    {
        return obj.resourceId;
    }

    public void Increment(int amount = 1)
    {
        this.amount += amount;
        if (this.amount > int.MaxValue - 1)
        {
            this.amount = int.MaxValue;
            Debug.LogError("ResourceAmountPair: Overflow");
        }
    }
}
