/*
 * A build condition that counts placed player-built machines of one MachineTypeEnum across every
 * BuilderInfo in BuilderMenuManager.instance.allBuilderInfos. Place and erase events, hooked up in
 * Init, recheck the count and latch isCompleted once it reaches amount. Evaluate returns the
 * latch, while Progress recomputes the count on every call.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
[ConditionCategory("BuildMachine")]
public class OnNumberOfPlayerBuiltMachinesExist : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On <size=30>{amount}</size> '{type}' Machines Built";
        }
    }

    [SerializeField] public MachineTypeEnum type;
    [SerializeField] public int amount;

    public override void Init()
    {
        ObjectPlacedEventController.OnObjectPlacedEvent += OnObjectPlacedEventController_OnObjectPlacedEvent;
        ObjectErasedEventController.OnObjectErasedEvent += OnObjectErasedEventController_OnObjectErasedEvent;
    }

    private void OnObjectErasedEventController_OnObjectErasedEvent(int eventCount)
    {
        // After completion, erasing machines does not undo it.
        if (isCompleted) return;

        if(PlacedTypeCount() >= amount)
        {
            isCompleted = true;
        }
    }

    private void OnObjectPlacedEventController_OnObjectPlacedEvent(int eventCount)
    {
        if (isCompleted) return;

        if (PlacedTypeCount() >= amount)
        {
            isCompleted = true;
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return isCompleted;
    }

    public override bool showProgressBar => true;
    public override int progressMax => amount;

    /// <summary>
    /// The bar shows the live count of placed machines of the type, not the count captured when
    /// the condition completed.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return PlacedTypeCount();
    }

    // Placed player-built machines of the configured type.
    private int PlacedTypeCount()
    {
        int count = 0;
        // Several BuilderInfos can share a machine type, so their placed counts are added, e.g.
        // two variants with 3 and 2 placed give 5.
        foreach (BuilderInfo info in BuilderMenuManager.instance.allBuilderInfos)
        {
            if (info.machineType == type)
                count += ObjectPlacedEventController.GetPlacedTargetMachineCount(info);
        }
        return count;
    }
}
