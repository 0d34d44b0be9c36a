/*
 * A base-building condition that subscribes in Init to the static placed and erased events and, on
 * each event, reads the placed voxel count for objectType. The count is cached in currentProgress
 * for Progress, and isCompleted latches once the count reaches amount, after which updates stop.
 * Evaluate only returns that flag, so nothing changes until a place or erase event arrives after
 * Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

[ConditionCategory("Base")]
public class OnNumberOfPlayerBuiltBaseBuildingOccupiedVoxelsExist : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On Build <size=30><color=#{Colours.Orange.ToHex()}>{amount}</color></size> Base Voxels";
        }
    }

    [Tooltip("Which types of base building pieces to count")]
    [SerializeField] public BuilderInfo.SnapObjectType objectType = BuilderInfo.SnapObjectType.Wall;
    
    [Tooltip("How many objects should be placed by the player for this to complete." +
             "\nNote this uses the area of each object - so a 5x5 Platform will count as 25")]
    [SerializeField] public int amount = 0;

    public override void Init()
    {
        ObjectPlacedEventController.OnObjectPlacedEvent += OnObjectPlacedEventController_OnObjectPlacedEvent;
        ObjectErasedEventController.OnObjectErasedEvent += OnObjectErasedEventController_OnObjectErasedEvent;
    }

    private float currentProgress = 0;
    
    /// <summary>
    /// Erasing recomputes from the totals as well, so the bar can drop before completion if the
    /// totals fall.
    /// </summary>
    private void OnObjectErasedEventController_OnObjectErasedEvent(int eventCount)
    {
        UpdateProgress();
    }

    private void OnObjectPlacedEventController_OnObjectPlacedEvent(int eventCount)
    {
        UpdateProgress();
    }

    private void UpdateProgress()
    {
        // Once completed, currentProgress is frozen at the value that completed it.
        if (isCompleted) return;

        int progress = 0;
		switch (objectType)
        {
            case BuilderInfo.SnapObjectType.Wall:
                progress = ObjectPlacedEventController.PlacedWallVoxelCount;
            break;
            case BuilderInfo.SnapObjectType.Platform:
                progress =  ObjectPlacedEventController.PlacedFloorVoxelCount;
            break;
            case BuilderInfo.SnapObjectType.Roof:
                progress =  ObjectPlacedEventController.PlacedRoofVoxelCount;
            break;
            // Any other object type sums all three counts, e.g. 10 wall, 25 floor and 4 roof
            // voxels give 39.
            default:
                progress =  ObjectPlacedEventController.PlacedWallVoxelCount
                            + ObjectPlacedEventController.PlacedFloorVoxelCount
                            + ObjectPlacedEventController.PlacedRoofVoxelCount;
            break;
        }

        currentProgress = progress;
        // With amount at its default 0, the first event with non-negative counts completes the
        // condition.
        if (progress >= amount)
        {
            isCompleted = true;
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return isCompleted;
    }

    public override bool showProgressBar => true;
    /// <summary>
    /// Floors the maximum at 1, so an amount of 0 never gives the bar a zero maximum.
    /// </summary>
    public override int progressMax => Mathf.Max(1,amount); // Make sure >= 1
    
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return currentProgress;
    }
}
