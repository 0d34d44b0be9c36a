/*
 * Inserter progression conditions that each scan InserterEventController.GetInserterEvents and
 * pass on the first event whose inserter's heldResourceId equals targetResource.uniqueIDHash. The
 * give and take variants differ only in how an optional target narrows the scan: by BuilderInfo
 * identity, or by MachineTypeEnum, where None means any target. OnFilterInserterSet also needs the
 * inserter's filter locked to the same resource hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Passes when an inserter holds targetResource and, if givesTo is set, has at least one target
/// whose info is givesTo.
/// </summary>
[Serializable]
[ConditionCategory("Inserters")]
public class OnInserterGive : SimpleIfCondition
{
    public override string name
    {
        get
        {
            return $"On Insert<size=20>(give)</size> <size=30>{targetResource.resourceAliasName}</size> into Machine";
        }
    }
    
    [Tooltip("OPTIONAL: A specific target to give to.")]
    [SerializeField] public BuilderInfo givesTo;
    
    
    [Tooltip("The specific resource given.")]
    [SerializeField]  public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var controller = InserterEventController.Instance;
        foreach (var e in controller.GetInserterEvents())
        {
            // For any Inserter, see if any of it's target objects is our giveTo
            if (givesTo != null)
            {
                bool givesToTarget = false;
                // One matching target is enough; an inserter with no matching target is skipped
                // rather than failing the whole check.
                foreach (var target in e.obj.MyInserterTargets)
                {
                    if (target.obj.info == givesTo)
                    {
                        givesToTarget = true;
                        break;
                    }
                }

                if (!givesToTarget) continue;
            }
                
            // Matching is by hash, not by ResourceInfo reference.
            if (e.obj.heldResourceId == targetResource.uniqueIDHash)
            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// Passes when an inserter holds targetResource and, if givesTo is not None, one of its targets has
/// that machine type.
/// </summary>
[Serializable]
[ConditionCategory("Inserters")]
public class OnInserterGiveToType : SimpleIfCondition
{
    public override string name
    {
        get
        {
            // givesTo.ToString() prints the enum member name, including None when no type is set.
            return $"On Insert<size=20>(give)</size> <size=30>{targetResource.resourceAliasName}</size> into <size=30>Machine</size> type '{givesTo.ToString()}'";
        }
    }
    
	[Tooltip("OPTIONAL: A specific target TYPE to give to.")]
    [SerializeField] public MachineTypeEnum givesTo;
    
    [Tooltip("The specific resource given.")]
    [SerializeField]  public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // If we specified a give to, we need to check all inserters to se if any of them are giving to the type of machine we want
		if (givesTo != MachineTypeEnum.None)
        {
		    // With a type set, an inserter holding the resource and targeting that type passes.
		    var controller = InserterEventController.Instance;
            foreach (var e in controller.GetInserterEvents())
            {
                foreach (var target in e.obj.MyInserterTargets)
                {
                    // The held-resource test sits inside the target loop, so an inserter with no
                    // targets never passes on this path.
                    if (target.obj.type == givesTo && e.obj.heldResourceId == targetResource.uniqueIDHash)
                    {
                        return true;
                    }
                }
            }
        }
        // Else check for any give to- it doesn't matter what the target machine is
        else
        {
            var controller = InserterEventController.Instance;
            foreach (var e in controller.GetInserterEvents())
            {
                if (e.obj.heldResourceId == targetResource.uniqueIDHash)
                {
                    return true;
                }
            }
        }
		
        return false;
    }
}

/// <summary>
/// Passes when some inserter both holds targetResource and has a filter whose LockedFilter equals
/// the same hash.
/// </summary>
[Serializable]
[ConditionCategory("Inserters")]
public class OnFilterInserterSet : SimpleIfCondition
{
    public override string name
    {
        get
        {
            return $"On Both Inserter <size=50>Filter</size> and <size=50>Main</size> set to <size=20>same resource type</size>";
        }
    }

    [Tooltip("The specific resource set on the filter.")]
    [SerializeField]  public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
		var controller = InserterEventController.Instance;
        // With zero events the scan is skipped and the result is false.
        if (controller.eventCount > 0)
        {
            foreach (var e in controller.GetInserterEvents())
            {
                // Inserters with no filter cannot satisfy the locked-filter test.
                if (e.obj.filter == null) continue;
                
                if (e.obj.heldResourceId == targetResource.uniqueIDHash && e.obj.filter.LockedFilter == targetResource.uniqueIDHash)
                {
                    return true;
                }
            }
        }
        return false;
    }
}

/// <summary>
/// Its checks mirror OnInserterGive, with takeFrom in place of givesTo; the checks read no
/// direction from the event, so give and take differ only in which configured field is used.
/// </summary>
[Serializable]
[ConditionCategory("Inserters")]
public class OnInserterTake : SimpleIfCondition
{
    public override string name
    {
        get
        {
            return $"On Insert<size=20>(take)</size> <size=20>item</size> <size=30>{targetResource.resourceAliasName}</size>";
        }
    }
    
    [Tooltip("OPTIONAL: A specific target to take from.")]
    [SerializeField] public BuilderInfo takeFrom;
    
    
    [Tooltip("The specific resource taken.")]
    [SerializeField]  public ResourceInfo targetResource;

    /// <summary>
    /// Passes if any inserter event holds the target resource, and, when takeFrom is set, targets a
    /// machine with that BuilderInfo.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var controller = InserterEventController.Instance;
        foreach (var e in controller.GetInserterEvents())
        {
            // Any stops at the first target whose info is takeFrom; with takeFrom set, an inserter
            // with no targets is skipped.
            if (takeFrom != null && !e.obj.MyInserterTargets.Any(target => target.obj.info == takeFrom)) continue;

            if (e.obj.heldResourceId == targetResource.uniqueIDHash)
                return true;
        }

        return false;
    }
}

[Serializable]
[ConditionCategory("Inserters")]
public class OnInserterTakeFromType : SimpleIfCondition
{
    public override string name
    {
        get
        {
            // The name omits takeFrom, so conditions that differ only in source type display the
            // same text.
            return $"On Insert<size=20>(take)</size> <size=20>item</size> <size=30>{targetResource.resourceAliasName}</size>";
        }
    }
    
	[Tooltip("OPTIONAL: A specific target TYPE to take from.")]
    [SerializeField] public MachineTypeEnum takeFrom;
    
    [Tooltip("The specific resource given.")]
    [SerializeField]  public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
		// With a type set, the held resource and a matching target type pass. With None, only the
		// held resource counts.
		if (takeFrom != MachineTypeEnum.None)
        {
		    var controller = InserterEventController.Instance;
            foreach (var e in controller.GetInserterEvents())
            {
                foreach (var target in e.obj.MyInserterTargets)
                {
                    // While takeFrom is set, an inserter with no targets never passes, because the
                    // resource test runs inside the target loop.
                    if (target.obj.type == takeFrom && e.obj.heldResourceId == targetResource.uniqueIDHash)
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            var controller = InserterEventController.Instance;
            foreach (var e in controller.GetInserterEvents())
            {
                if (e.obj.heldResourceId == targetResource.uniqueIDHash)
                    return true;
            }
        }

        return false;
    }
}
