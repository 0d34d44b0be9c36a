/*
 * A build condition that passes when OnEraseMachineNowMachinePlacedEventController.CheckForMachine
 * reports an erase for info. A null info is forwarded to that check as is, and the name then uses
 * the ANY wording.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("BuildMachine")]
public class OnEraseMachineNow : SimpleIfCondition
{
    public override string name
    {
        get
        {
            if (info == null)
            {
                return $"On erasing <size=30>ANY</size> machine";
            }
            else
            {
                bool isGeneric = false;
                // Generic placement assets show the word generic in place of their prefab name;
                // the pattern variable is used only for the type test.
                if (info is GenericMachinePlacementSO generic)
                {
                    isGeneric = true;
                }
                return $"On erasing the {(isGeneric ? "generic" : info.PrefabFriendlyName())}<b>[name]</b>";
            }
        }
    }

    [Tooltip("Which machine to test for")]
    [SerializeField] public BuilderInfo info;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return OnEraseMachineNowMachinePlacedEventController.Instance.CheckForMachine(info);
    }
}
