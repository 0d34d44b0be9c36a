using System;

// A condition that counts up to an integer target (progressMax); a quest's progress bar reads the first one.
[Serializable]
public abstract class ConditionInt : ProgressionCondition
{
    // Fraction of the target reached.
    public float Progress()
    {
        EvaluateProgressFraction(out int amount, out int target);
        return target == 0 ? 0f : (float)amount / target;
    }

    public void EvaluateProgressFraction(out int amount, out int target)
    {
        amount = ProgressAmount(null);
        target = progressMax;
    }
}
