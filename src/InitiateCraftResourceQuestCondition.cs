using System;
using System.Collections.Generic;

// Met when crafting of the resource has been started the given number of times.
[Serializable]
[ConditionCategory("Crafting")]
public class InitiateCraftResourceQuestCondition : DepositResourceCondition
{
    public override string name => $"Start crafting {resourceInfo.name} x{amount}";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.HasInitiatedCraftingResource(resourceInfo, amount);
    }
}
