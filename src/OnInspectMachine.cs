/*
 * Met while the info manager's selected builder info is the configured one; false when the manager
 * is absent or no info is set.
 */
using System.Collections.Generic;
using CatProtocol;
using UnityEngine;

[System.Serializable]
[ConditionCategory("Archived")]
public class OnInspectMachine : SimpleIfCondition
{
    [SerializeField]
    public BuilderInfo info;

    public override string name => "Inspect Specific Machine";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (!InfoManager.instance)
            return false;

        return info != null && InfoManager.instance.selectedBuilderInfo == info;
    }
}
