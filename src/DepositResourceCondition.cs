using System;
using System.Collections.Generic;

// Met when the amount of a resource has been put into a machine of the given type.
[Serializable]
[ConditionCategory("Crafting")]
public class DepositResourceCondition : ProgressionCondition
{
    public MachineTypeEnum machine;
    public ResourceInfo resourceInfo;
    public int amount;

    public override string name => $"Deposit {amount} {resourceInfo.name} into {machine}";

    public override bool showProgressBar => false;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.HasDepositedNumberOfResourcesIntoMachine(machine, resourceInfo, amount);
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}
