/*
 * An inventory condition that passes once HoverpackEventController has recorded at least one hit
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Inventory")]
public class OnUseHoverpack : SimpleIfCondition
{
    public override string name => $"On Using Hoverpack";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return HoverpackEventController.Instance.hitEventCount > 0;
    }
}
