/*
 * Research progress conditions. One compares the tech tree's researched tier with a configured
 * tier. The other scans the active production terminals for one with a matching definition name at
 * or above an unlock level. Both are pass/fail checks whose progress is 0 or 1.
 */
using System.Collections.Generic;
using UnityEngine;
using CatProtocol;

[System.Serializable]
[ConditionCategory("FADs")]
public class OnReachingTier : ProgressionCondition
{
    [SerializeField]
    public TechTreeState.ResearchTier tier;

    public override string name => "Reaching FAD Tier";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // With no tech-tree instance this counts as met; otherwise tiers compare by enum value, so
        // a higher tier also satisfies it.
        return TechTreeState.instance == null || TechTreeState.instance.ResearchedTier >= tier;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}

[System.Serializable]
[ConditionCategory("FADs")]
public class OnReachingUnlockLevel : ProgressionCondition
{
    [SerializeField]
    public ProductionTerminalDefinition productionTerminal;

    [SerializeField]
    public int unlockLevel;

    public override string name => "Reaching FAD Unlock Level";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // With no terminal collection there is nothing to match, so the condition fails.
        if (ProductionTerminalInstance.activeTerminal == null)
            return false;

        bool hasReachedUnlockLevel = false;
        foreach (ProductionTerminalInstance activeInstance in ProductionTerminalInstance.activeTerminal)
        {
            // Terminals are matched by definition name, so any instance whose definition shares
            // that name counts.
            if(activeInstance.definition.definitionName == productionTerminal.definitionName)
            {
                // Example: unlockLevel 3 is met by a matching terminal at level 3 or 5, and the
                // loop stops at the first such terminal.
                if (activeInstance.unlockLevel >= unlockLevel)
                {
                    hasReachedUnlockLevel = true;
                    break;
                }
            }
        }

        return hasReachedUnlockLevel;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}
