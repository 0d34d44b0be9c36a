/*
 * A condition that asks MachineFeedbackCountEventController to keep a count for this instance and
 * to update it with CheckFunct. The count is keyed by doorConfig, or by machineRef when doorConfig
 * is null. Evaluate triggers that update and then compares the stored count with targetCount,
 * while Progress only reads the count through GetCurrentCount. targetCount and machineRef are not
 * serialized, so they have to be assigned at runtime.
 */
using System;
using System.Collections.Generic;

[Serializable]
[ConditionCategory("FADs")]
public class OnEnergyAvailableForGateMachine : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On Plugging in Machine into <INSERT> Door";
        }
    }

    [UnityEngine.SerializeField] public GatedDoorConfiguration doorConfig;
    [NonSerialized] public float targetCount;
    
    [NonSerialized] public GenericMachineInstanceRef machineRef;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (doorConfig == null)
        {
            MachineFeedbackCountEventController.Instance.UpdateCount(this, machineRef, CheckFunct);
        }
        else
        {
            MachineFeedbackCountEventController.Instance.UpdateCount(this, doorConfig, CheckFunct);
        }

        // Passes once the count reaches targetCount; with targetCount left at 0, any count of zero
        // or more passes.
        return targetCount <= GetCurrentCount();
    }

    public float GetCurrentCount()
    {
        return MachineFeedbackCountEventController.Instance.GetEventCount(this);
    }

    public override bool showProgressBar => true;
    /// <summary>
    /// Truncates targetCount, so a target of 2.7 shows a bar maximum of 2.
    /// </summary>
    public override int progressMax => (int)targetCount;
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return GetCurrentCount();
    }

    /// <summary>
    /// With a door configuration, returns true when some gate-based machine is blooming ON, is in
    /// Ready state, implements IDynamicCircuitHookup with full power, and links to dc through its
    /// circuit assignment or, lacking one, its gate configuration holder.
    /// </summary>
    private static bool CheckFunct(GatedDoorConfiguration dc, GenericMachineInstanceRef mr)
    {
        if (dc != null)
        {
            for (int i = 0; i < MachineManager.Instance.MyGateBasedMachines.GateBasedMachines.Count; i++)
            {
                var machine = MachineManager.Instance.MyGateBasedMachines.GateBasedMachines[i];
                
                if(machine.bloomType != BloomType.ON || machine.machineState != BaseMachine.MachineState.Ready) continue;

                if (machine is IDynamicCircuitHookup hookup)
                {
                    if (hookup.HasFullPower())
                    {
                        // The circuit assignment takes precedence: when it exists, the gate
                        // configuration holder is never consulted, even if the assignment's door
                        // does not match.
                        if (machine.MyCircuitAssignment != null)
                        {
                            if (machine.MyCircuitAssignment.DoorConfiguration == dc) return true;
                        }
                        else if (machine.MyGateConfigurationHolder != null)
                        {
                            if (machine.MyGateConfigurationHolder.GetGateConfig() == dc) return true;
                        }
                    }
                }
            }

            return false;
        }
        else
        {
            // For a single referenced machine, state, power and circuit are not checked; only its
            // bloom state decides.
            return mr.obj.bloomType == BloomType.ON;
        }
    }
}
