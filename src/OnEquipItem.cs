/*
 * An inventory condition that passes when ItemEquippedEventController.CheckForItem reports
 * targetResource; the displayed name reads targetResource.itemName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Inventory")]
public class OnEquipItem : SimpleIfCondition
{
    public override string name => $"On Equipping '{targetResource.itemName}'";

    [SerializeField] public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return ItemEquippedEventController.Instance.CheckForItem(targetResource);
    }
}
