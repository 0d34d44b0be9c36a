/*
 * True when any operational voltage stepper reports that voltage is being stepped. The list of
 * stepper grid ids is walked in order, and the first such stepper ends the search.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Energy")]
public class OnVoltageStepped : SimpleIfCondition
{
    public override string name => "On Voltage Stepped";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        ref List<uint> voltageSteppers = ref StaticLibrary.PowerGenerators.voltageSteppers;
        ref List<VoltageStepperInstance> instances = ref StaticLibrary.PowerGenerators.voltageSteppersTypeLookup;
        
        for (int i = 0; i < voltageSteppers.Count; i++) {
            uint vGrid = voltageSteppers[i];
            // The grid id, cast to int, indexes the instance lookup directly; non-operational
            // steppers are skipped without being asked.
            if (!instances[(int)vGrid].isOperational)
                continue;
            
            instances[(int)vGrid].IsVoltageBeingStepped(out bool voltageBeingStepped);
            if (voltageBeingStepped)
                return true;
        }
       
        return false;   
    }
}
