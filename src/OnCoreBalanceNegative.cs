/*
 * True when the local player's cores minus cost drop below zero; for example, 3 cores against a
 * cost of 5 gives -2.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Research")]
public class OnCoreBalanceNegative : SimpleIfCondition
{
    public override string name => "On Core Balance Negative";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        PlayerInfo info = PlayerInfo.FindLocalPlayerInfo();

        return info.cores - info.cost < 0;
    }
}
