/*
 * Compares the local player's count of resType with the amount doorConfig needs for that resource;
 * Progress reports the same count.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("FADs")]
public class OnResourceFilledIntoResourceGate : ProgressionCondition
{
    [SerializeField] public GatedDoorConfiguration doorConfig;

    [SerializeField] public ResourceInfo resType;
    
    [NonSerialized] public int targetIndex;

    [NonSerialized] public int targetCount;

    public override string name => "On Resource Filled Into Resource Gate";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Evaluate refreshes the cached index and needed amount, which progressMax reads, so the
        // bar's maximum stays 0 until Evaluate has run once. The fields are NonSerialized, so they
        // are not saved.
        targetIndex = doorConfig.IndexForResource(resType);
        targetCount = doorConfig.amountsNeeded[targetIndex];

        return GetCurrentCount() >= targetCount;
    }

    public int GetCurrentCount()
    {
        // Reads the count straight from the local player's resources each time it is called.
        PlayerInfo info = PlayerInfo.FindLocalPlayerInfo();
        return info.resources[resType];
    }

    public override bool showProgressBar => true;

    public override int progressMax => targetCount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return GetCurrentCount();
    }
}
