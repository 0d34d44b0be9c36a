/*
 * True when any player info under the local client's owner has fewer cores than its cost, for
 * example 4 cores against a cost of 6. An empty list yields false.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Research")]
public class OnNeedMoreCores : SimpleIfCondition
{
    public override string name => "On Need More Cores";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        Owner ownerInfo = LocalClient.instance.myOwner;
        ref List<PlayerInfo> playerInfos = ref ownerInfo.playerInfos;

        for (int i = 0; i < playerInfos.Count; i++) {
            if (playerInfos[i].cores < playerInfos[i].cost)
                return true;    
        }

        return false;
    }
}
