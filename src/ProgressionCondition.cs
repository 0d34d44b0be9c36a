using NaughtyAttributes;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using CatProtocol;

/// <summary>
/// Base for all tutorial conditions; combinators refer to siblings by index into the shared list
/// passed to every call.
/// </summary>
[System.Serializable]
public abstract class ProgressionCondition
{
    /// <summary> This prevents the condition from ever being evaluated. </summary>
    public bool dormant;

    [HideInInspector]
    public string _name;
    [HideInInspector]
    public bool _showProgressBar;

    /// <summary> Set by the conditions that latch once met. </summary>
    [NonSerialized]
    public bool isCompleted;

    /// <summary> The scene object whose surroundings the world conditions look at. </summary>
    [NonSerialized]
    public ProgressionSource parentProgressionSource;

    public abstract bool Evaluate(List<ProgressionCondition> otherConditions);
    public abstract float Progress(List<ProgressionCondition> otherConditions);
    public abstract string name { get; }
    public virtual int progressMax { get => 1; }
    public abstract bool showProgressBar { get; }
    

    public bool EvaluateWithProfiling(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions);
    }

    /// <summary>
    /// Truncates toward zero, so a fractional progress such as 0.9 counts as 0 against progressMax.
    /// </summary>
    public int ProgressAmount(List<ProgressionCondition> otherConditions)
    {
        return (int)Progress(otherConditions);
    }

    public virtual void Init()
    {

    }

    public void WakeUp()
    {
        dormant = false;
        Init();
    }

    /// <summary>
    /// Called when the owning quest starts; sets the condition up without waking it.
    /// </summary>
    public void Setup()
    {
        Init();
    }
}

/// <summary>
/// Yes/no condition: progress is 1 when met and 0 otherwise, with no bar shown.
/// </summary>
[Serializable]
public abstract class SimpleIfCondition : ProgressionCondition
{
    public override bool showProgressBar { get => false; }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }

    /// <summary>
    /// Whether this condition is about opening the given menu; none says so unless it overrides this.
    /// </summary>
    public virtual bool CaresAboutMenu(QuestStatusAction.QuestMenus menu)
    {
        return false;
    }
}

public class ConditionCategoryAttribute : Attribute
{
    public string category;

    public string Category
    {
        get => category;
        set => category = value;
    }

    public ConditionCategoryAttribute(string category)
    {
        Category = category;
    }
}
