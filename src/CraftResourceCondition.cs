/*
 * A quest condition met once the quest system's crafted count of the resource reaches amount. Its
 * progress is that raw count, measured against progressMax, which equals amount.
 */
using System;
using System.Collections.Generic;

// Met when the given amount of the resource has been crafted.
[Serializable]
[ConditionCategory("Crafting")]
public class CraftResourceCondition : ProgressionCondition
{
    public ResourceInfo resourceInfo;
    public int amount;

    public override string name => $"Craft {resourceInfo.name} x{amount}";

    public override bool showProgressBar => true;

    public override int progressMax => amount;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.CraftedResourceCount(resourceInfo) >= amount;
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Returns the count, not a fraction: with 3 of 10 crafted this gives 3.
        return PlayerQuestSystem.instance.CraftedResourceCount(resourceInfo);
    }
}
