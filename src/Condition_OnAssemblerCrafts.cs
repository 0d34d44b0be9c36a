using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for an <see cref="Assembler"/> having made a given <see cref="ResourceInfo"/> of a given amount.
/// </summary>
[System.Serializable,ConditionCategory("Assembler")]
public class OnAssemblerCrafts : ProgressionCondition
{
    [SerializeField]
    public ResourceInfo targetResource;
    [SerializeField]
    public int targetAmount;

    /// <summary>
    /// The label shows null while no target resource is set, as the other members guard it.
    /// </summary>
    public override string name => $"On assembla craft target {(targetResource == null ? NullUtil.UnityNullString : targetResource.name)} X{targetAmount}";

    public override bool showProgressBar => true;

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {     
        // The SO may have been unloaded.
        if (targetResource == null) { return false; }

        // Stats for every assembler are scanned; any one assembler alone must reach the target,
        // and counts are not summed across assemblers.
        var stats = RelicStats.GetStatsAll<AssemblerStats>();
		for (int i = 0; i < stats.Length; i++)
		{
            var stat = stats[i];
			if(stat.value.resource == targetResource)
			{ 
                // A mismatch does not stop the loop, so a later assembler with the same resource
                // can still pass.
                if(stat.value.amountAssembled >= targetAmount) { return true; }           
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
        // The SO may have been unloaded.
        if (targetResource == null) { return 0; }

        var stats = RelicStats.GetStatsAll<AssemblerStats>();
		for (int i = 0; i < stats.Length; i++)
		{
            var stat = stats[i];
			if(stat.value.resource == targetResource)
			{ 
                // Returns the first matching assembler's count, even if a later one is higher, so
                // the bar can lag behind Evaluate.
                return stat.value.amountAssembled;                
			} 
		}
        
        return 0;
    }
       
}

/// <summary>
/// Counts how many of a given item an assembler has made.
/// </summary>
public class AssemblerStats
{
    public ResourceInfo resource;
    public int amountAssembled;

    // The quest system records crafts by resource id: amount is amountAssembled.
    public int uniqueId;
    public int amount { get => amountAssembled; set => amountAssembled = value; }

    public AssemblerStats(int uniqueId, int amount)
    {
        this.uniqueId = uniqueId;
        this.amountAssembled = amount;
    }

    /// <summary>
    /// The default adds one; larger or negative increments are not checked.
    /// </summary>
    public void IncrementAssembled(int increment = 1)
    {
        this.amountAssembled += increment;
    }
}
