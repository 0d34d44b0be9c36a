/*
 * Logic combinators that refer to other conditions by index into the list passed to Evaluate, so
 * they must be given the same list that holds their operands. An operand counts as met when its
 * truncated integer progress reaches its progressMax. AND and OR also show a progress bar that
 * pools their operands' progress.
 */
using System.Collections.Generic;
using CatProtocol;
using UnityEngine;

[System.Serializable]
public class AndCondition : ProgressionCondition
{
    [SerializeField]
    public int conditionA = -1;
    [SerializeField]
    public int conditionB = -1;

    public override string name => "AND";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // ProgressAmount casts to int, so a Progress of 0.9 counts as 0 and is not met until it
        // reaches the maximum.
        return otherConditions[conditionA].ProgressAmount(otherConditions) >= otherConditions[conditionA].progressMax &&
               otherConditions[conditionB].ProgressAmount(otherConditions) >= otherConditions[conditionB].progressMax;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Summed truncated progress over summed maxima: A met at 1 of 1 and B at 0 of 1 gives 1 /
        // 2 = 0.5.
        return (float)(otherConditions[conditionA].ProgressAmount(otherConditions) + otherConditions[conditionB].ProgressAmount(otherConditions))
                / (float)(otherConditions[conditionA].progressMax + otherConditions[conditionB].progressMax);
    }
}

[System.Serializable]
public class OrCondition : ProgressionCondition
{
    [SerializeField]
    public int conditionA = -1;
    [SerializeField]
    public int conditionB = -1;

    public override string name => "OR";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return otherConditions[conditionA].ProgressAmount(otherConditions) >= otherConditions[conditionA].progressMax ||
               otherConditions[conditionB].ProgressAmount(otherConditions) >= otherConditions[conditionB].progressMax;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Same formula as AND, so with one side of two met this already evaluates true while still
        // showing 0.5.
        return (float)(otherConditions[conditionA].ProgressAmount(otherConditions) + otherConditions[conditionB].ProgressAmount(otherConditions))
                / (float)(otherConditions[conditionA].progressMax + otherConditions[conditionB].progressMax);
    }
}

[System.Serializable]
public class NotCondition : SimpleIfCondition
{
    [SerializeField]
    public int condition = -1;

    public override string name => "NOT";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Uses the same met test as AND and OR, inverted, so an operand whose progress is below
        // its maximum makes this true.
        return !(otherConditions[condition].ProgressAmount(otherConditions) >= otherConditions[condition].progressMax);
    }
}
