/*
 * Constant conditions, one always met and one never met. They read no game state and ignore the
 * other conditions.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class AlwaysTrue : ProgressionCondition
{
    public override string name => "Always True";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return true;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // 1 equals the default progressMax, so AND, OR and NOT treat this as met.
        return 1;
    }
}

[System.Serializable]
public class AlwaysFalse : ProgressionCondition
{
    public override string name => "Always False";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // 0 stays below the default progressMax of 1, so combinators always see this as unmet.
        return 0;
    }
}
