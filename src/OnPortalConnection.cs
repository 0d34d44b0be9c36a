/*
 * An archived, obsolete condition that reports true every time it is evaluated, with no check of
 * any kind.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Archived")]
[Obsolete]
public class OnPortalConnection : SimpleIfCondition
{
    public override string name => "On Portal Connection"; 

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return true;   
    }
}
