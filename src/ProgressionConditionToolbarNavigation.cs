/*
 * Toolbar conditions that poll state on the builder toolbar UI: the direction of the last
 * page-change input and the info display now being hovered. Each fails while the toolbar instance
 * or the hovered display is missing.
 */
using System.Collections.Generic;
using CatProtocol;
using UnityEngine;

[System.Serializable]
[ConditionCategory("Toolbar")]
public class OnNavigateVerticalInToolbar : SimpleIfCondition
{
    public override string name => "Navigate Vertical In Toolbar";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!BuilderToolbarUI.instance)
            return false;

        return BuilderToolbarUI.instance.lastPageChangeInputWasVertical;
    }
}

[System.Serializable]
[ConditionCategory("Toolbar")]
public class OnNavigateHorizontalInToolbar : SimpleIfCondition
{
    public override string name => "Navigate Horizontal In Toolbar";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!BuilderToolbarUI.instance)
            return false;

        // The complement of the vertical check, so while the toolbar exists exactly one of the two
        // navigation conditions is met.
        return !BuilderToolbarUI.instance.lastPageChangeInputWasVertical;
    }
}

[System.Serializable]
[ConditionCategory("Toolbar")]
public class OnSelectInfoInToolbar : SimpleIfCondition
{
    [SerializeField]
    public ResourceInfo info;
    
    public override string name => "Select Specific Info In Toolbar";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!BuilderToolbarUI.globalHoveredInfoDisplay)
            return false;

        // Met only while the hovered display shows the configured info itself, and false once the
        // hover moves to another entry.
        return BuilderToolbarUI.globalHoveredInfoDisplay.info == info;
    }
}
