/*
 * Passes once RailrunnerEventController counts one or more hit events; the condition takes no
 * configuration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Inventory")]
public class OnUseRailrunner : SimpleIfCondition
{
    public override string name => $"On Using Railrunner";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return RailrunnerEventController.Instance.hitEventCount > 0;
    }
}
