/*
 * A condition that delegates to MachineRepairedEventController. It passes doorConfig, the
 * runtime-only machineRef and repairLevel to CheckIsRepaired, and it shows the controller's event
 * count for the same door and machine as progress.
 */
using System;
using System.Collections.Generic;

[Serializable]
[ConditionCategory("FADs")]
public class OnGateReachedRepairLevel : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On Repairing Door Machine";
        }
    }

    [UnityEngine.SerializeField] public GatedDoorConfiguration doorConfig;
    [UnityEngine.TooltipAttribute("Number of times repaired, 0 is for inspecting the machine")]
    [UnityEngine.SerializeField] public int repairLevel;
    [NonSerialized] public GenericMachineInstanceRef machineRef;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return MachineRepairedEventController.Instance.CheckIsRepaired(doorConfig, machineRef, repairLevel);
    }

    public override bool showProgressBar => true;
    /// <summary>
    /// progressMax is not overridden here, so the bar's maximum comes from ProgressionCondition
    /// rather than repairLevel.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return MachineRepairedEventController.Instance.GetEventCount(doorConfig, machineRef);
    }
}
