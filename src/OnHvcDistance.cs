using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[ConditionCategory("Energy")]
public class OnHvcDistance : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On Connecting <size=30>{distanceAmount}m</size> of <INSERT>";
        }
    }

    [Tooltip("The distance of cable")]
    [SerializeField] public float distanceAmount;
    
    /// <summary>
    /// Sums cable length inside trigger zones, across all zones and cables, and returns true as
    /// soon as distanceAmount is reached.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        float totalDistance = 0;
        var eventController = HighVoltageCableController.Instance;
        // Totals are not reset per zone, so cable in several zones adds together.
        foreach (var zone in eventController.gameDataTriggerZones.triggerZones)
        {
            var allCables = eventController.GetAllCables(zone.arrayIndex);
            foreach (var cable in allCables)
            {
				bool earlyOut = false;
                // A copy, so the swap below leaves the stored cable as it is.
                HighVoltageCableInstance activeInstance =
                    HighVoltageCableController.Instance.GetInstance(cable.cableId);
                zone.WithinZone(activeInstance.startPos, activeInstance.endPos, out bool startPosIn, out bool endPosIn);

                // Both ends are inside: walk the pole points from endPos and add each segment.
                if (startPosIn && endPosIn) // Completely on, count through whole cable
                {
                    var pos = activeInstance.endPos;
                    // Uses poleCount-1 segments, as Progress does.
                    for (int i = 0; i < activeInstance.poleCount - 1; i++)
                    {
                        var p = HighVoltageCableController.Instance.GetPowerNodePointIndex(activeInstance.cableId, i);
                        totalDistance += Vector3.Distance(pos, p.position);
                        pos = p.position;

                        // Early exit: any cable pushing the total over the target ends the search.
                        if (totalDistance >= distanceAmount)
                        {
                            return true;
                        }
                    }
                }
                else if (startPosIn || endPosIn) // Boundary crossing, count until we leave zone
                {
                    // This swap makes endPos the inside end, so the walk starts inside the zone.
                    if (!endPosIn)
                    {
                        // Swap so the last position is guaranteed inside the event zone
                        var tempVec3 = activeInstance.startPos;
                        activeInstance.startPos = activeInstance.endPos;
                        activeInstance.endPos = tempVec3;
                        
                        int tempInt = activeInstance.startPoleID;
                        activeInstance.startPoleID = activeInstance.endPoleID;
                        activeInstance.endPoleID = tempInt;
                    }
                    // At this point we are guaranteed to have cable ending position inside trap event zone - unless we early out due to all distance points being within trap zone!

                    var pos = activeInstance.endPos;
                    for (int i = 0; i < activeInstance.poleCount - 1; i++)
                    {
                        var p = HighVoltageCableController.Instance.GetPowerNodePointIndex(activeInstance.cableId, i);
                        totalDistance += Vector3.Distance(pos, p.position);
                        pos = p.position;

                        if (totalDistance >= distanceAmount)
                        {
                            return true;
                        }

                        // The walk stops at the first pole point found inside the zone rectangle,
                        // tested at the zone's height.
                        if (zone.rect.Contains(p.position.x, zone.heightOffsetPosition.y, p.position.z))
                        {
                            earlyOut = true;
                            break;
                        }
                    }

                    // Only when no pole stopped the walk is the final leg back to startPos added.
                    if (!earlyOut)
                    {
                        // Finish off with distance to the last cable point
                        totalDistance += Vector3.Distance(pos, activeInstance.startPos);

                        if (totalDistance >= distanceAmount)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public override bool showProgressBar => true;
    /// <summary>
    /// The target is truncated for the bar. Example: 12.9 m gives a maximum of 12.
    /// </summary>
    public override int progressMax => (int)distanceAmount;
    /// <summary>
    /// Unlike Evaluate, this sums every zone with no early exit, so it can exceed the target.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        float totalDistance = 0;
        
        var eventController = HighVoltageCableController.Instance;
        foreach (var zone in eventController.gameDataTriggerZones.triggerZones)
        {
            var allCables = eventController.GetAllCables(zone.arrayIndex);
            foreach (var cable in allCables)
            {
				bool earlyOut = false;
                HighVoltageCableInstance activeInstance =
                    HighVoltageCableController.Instance.GetInstance(cable.cableId);
                zone.WithinZone(activeInstance.startPos, activeInstance.endPos, out bool startPosIn, out bool endPosIn);

                if (startPosIn && endPosIn) // Completely on, count through whole cable
                {
                    var pos = activeInstance.endPos;
                    for (int i = 0; i < activeInstance.poleCount - 1; i++)
                    {
                        var p = HighVoltageCableController.Instance.GetPowerNodePointIndex(activeInstance.cableId, i);
                        totalDistance += Vector3.Distance(pos, p.position);
                        pos = p.position;
                    }
                }
                else if (startPosIn || endPosIn) // Boundary crossing, count until we leave zone
                {
                    // Same swap as in Evaluate, on the copy.
                    if (!endPosIn)
                    {
                        // Swap so the last position is guaranteed inside the event zone
                        var tempVec3 = activeInstance.startPos;
                        activeInstance.startPos = activeInstance.endPos;
                        activeInstance.endPos = tempVec3;

                        int tempInt = activeInstance.startPoleID;
                        activeInstance.startPoleID = activeInstance.endPoleID;
                        activeInstance.endPoleID = tempInt;
                    }
                    // At this point we are guaranteed to have cable ending position inside trap event zone - unless we early out due to all distance points being within trap zone!

                    var pos = activeInstance.endPos;
                    for (int i = 0; i < activeInstance.poleCount - 1; i++)
                    {
                        var p = HighVoltageCableController.Instance.GetPowerNodePointIndex(activeInstance.cableId, i);
                        totalDistance += Vector3.Distance(pos, p.position);
                        pos = p.position;

                        if (zone.rect.Contains(p.position.x, zone.heightOffsetPosition.y, p.position.z))
                        {
                            earlyOut = true;
                            break;
                        }
                    }

                    if (!earlyOut)
                    {
                        // Finish off with distance to the last cable point
                        totalDistance += Vector3.Distance(pos, activeInstance.startPos);
                    }
                }
            }
        }

        return totalDistance;
    }
}
