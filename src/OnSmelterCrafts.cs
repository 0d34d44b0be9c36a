using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for a <see cref="Smelter"/> having made a given <see cref="ResourceInfo"/> of a given amount. <br />
/// AKA when a given Smelter had make 5 <see cref="ResourceInfo"/> "IronIngot" of them.
/// </summary>
[System.Serializable,ConditionCategory("Smelter")]
public class OnSmelterCrafts : ProgressionCondition
{
    [SerializeField]
    public ResourceInfo targetResource;
    [SerializeField]
    public int targetAmount;

    /// <summary>
    /// The label reads targetResource.name, so it needs an assigned resource.
    /// </summary>
    public override string name => $"By has smelted {targetAmount} {targetResource.name}";

    public override bool showProgressBar => true;

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // The SO has been unloaded.
        if(targetResource == null) { return false; }
        // Each smelter's stats are checked on their own, with no sum across smelters.
        var stats = RelicStats.GetStatsAll<SmelterStats>();
        for (int i = 0; i < stats.Length; i++)
		{
            var stat = stats[i];
			if(stat.value.resource == targetResource)
			{
                // Any single smelter reaching the target passes. A target of zero or less passes
                // once a matching stat exists.
                if(stat.value.amountSmelted >= targetAmount){ return true; } 
			}
		}

        return false;
    }

    public override int progressMax => targetAmount;

    /// <summary>
    /// Progress towards completing the task. 
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // The SO has been unloaded.
        if(targetResource == null) { return 0; }

        var stats = RelicStats.GetStatsAll<SmelterStats>();
        for (int i = 0; i < stats.Length; i++)
		{
            var stat = stats[i];
			if(stat.value.resource == targetResource)
			{
                // Reports the first matching smelter only, which can differ from the one that let
                // Evaluate pass.
                return stat.value.amountSmelted;                     
			}
		}
        return 0;
    }
    
}
