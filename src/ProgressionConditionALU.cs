/*
 * Belt conditions that inspect the belts of the cat's parent laboratory, one by orientation and
 * one by height. Both fail while there is no parent laboratory, and SimpleIfCondition turns their
 * result into progress of 0 or 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ConditionCategory("Belts")]
public class IfBeltRotated : SimpleIfCondition
{
    public override string name => "Rotated Devex Belt In Cat Laboratory";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!Cat.ParentLaboratory)
            return false;

        return Cat.ParentLaboratory.belts.IsComponentOrientationErect();
    }
}

[System.Serializable]
[ConditionCategory("Belts")]
public class IfBeltVerticalized : SimpleIfCondition
{
    public override string name => "Verticalized Devex Belt In Cat Laboratory";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!Cat.ParentLaboratory)
            return false;

        // Only the Upper height counts, so every other height value makes this false.
        return Cat.ParentLaboratory.belts.Height == BeltHeight.Upper;
    }
}
