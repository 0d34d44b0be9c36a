/*
 * A build condition that tracks the placed count of one BuilderInfo through
 * ObjectPlacedEventController.GetPlacedTargetMachineCount, refreshed only on place events hooked
 * up in Init. The count is cached in currentProgress, and isCompleted latches once it reaches
 * amount. Evaluate returns the latch, and Progress returns the cached count.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

[ConditionCategory("BuildMachine")]
public class OnNumberOfPlayerBuiltTargetMachinesExist : ProgressionCondition
{
    public override string name
    {
        get
        {
            if(machine == null) return $"On Build <size=30>{amount}</size> Machines";
            return $"On Build <size=30>{amount}</size> [{machine.machineType.ToString()}] '{machine.PrefabFriendlyName()}'";
        }
    }

    [SerializeField] public BuilderInfo machine;
    [SerializeField] public int amount;

    public override void Init()
    {
        ObjectPlacedEventController.OnObjectPlacedEvent += OnObjectPlacedEventController_OnObjectPlacedEvent;
        ObjectErasedEventController.OnObjectErasedEvent += OnObjectErasedEventController_OnObjectErasedEvent;
    }

    private float currentProgress = 0;
    
    /// <summary>
    /// Erase events change nothing here, so the cached count stays as it was after the last
    /// placement until the next one.
    /// </summary>
    private void OnObjectErasedEventController_OnObjectErasedEvent(int eventCount)
    {
        if (isCompleted) return;
    }

    private void OnObjectPlacedEventController_OnObjectPlacedEvent(int eventCount)
    {
        if (isCompleted) return;

        // Add to Progress, if we meet the amount of machines, set completed
        currentProgress = ObjectPlacedEventController.GetPlacedTargetMachineCount(machine);
        // With amount at 0, the first placement event completes the condition.
        if (currentProgress >= amount)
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
    
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return currentProgress;
    }
}
