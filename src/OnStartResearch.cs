/*
 * True while targetUnlock is being researched by the local player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Research")]
public class OnStartResearch : SimpleIfCondition
{
    [SerializeField] public Unlock targetUnlock; 
    
    public override string name => "On Start Research";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // An unlock that is already activated no longer counts as starting research.
        if (targetUnlock.activated)
            return false;
        
        PlayerInfo info = PlayerInfo.FindLocalPlayerInfo();
        
        // Matches the very same Unlock reference among the player's unlocks and requires its
        // status to be Researching.
        foreach (var kvp in info.unlocks) {
            if (kvp.Value == targetUnlock) {
                if (kvp.Value.status == UnlockStatus.Researching)
                    return true;
            }
        }

        return false;
    }
}
