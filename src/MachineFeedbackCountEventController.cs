/*
 * Stores, per energy condition, the 0 or 1 that the caller's check returned when either
 * UpdateCount overload last ran for it. GetEventCount reads that value back and gives 0 for a
 * condition that was never updated. Each update overwrites the old value instead of adding to it.
 */
using System;
using System.Collections.Generic;

// For each gate energy condition, how many gate machines last reported back as powered for it.
public class MachineFeedbackCountEventController
{
    public static MachineFeedbackCountEventController Instance { get; } = new MachineFeedbackCountEventController();

    public Dictionary<OnEnergyAvailableForGateMachine, float> counts = new Dictionary<OnEnergyAvailableForGateMachine, float>();

    public void UpdateCount(OnEnergyAvailableForGateMachine condition, GenericMachineInstanceRef machineRef, Func<GatedDoorConfiguration, GenericMachineInstanceRef, bool> check)
    {
        // The machine overload passes a null door config to check.
        counts[condition] = check(null, machineRef) ? 1 : 0;
    }

    public void UpdateCount(OnEnergyAvailableForGateMachine condition, GatedDoorConfiguration doorConfig, Func<GatedDoorConfiguration, GenericMachineInstanceRef, bool> check)
    {
        // The door overload passes GenericMachineInstanceRef.NULL as the machine.
        counts[condition] = check(doorConfig, GenericMachineInstanceRef.NULL) ? 1 : 0;
    }

    public float GetEventCount(OnEnergyAvailableForGateMachine condition)
    {
        return counts.TryGetValue(condition, out float count) ? count : 0f;
    }
}
