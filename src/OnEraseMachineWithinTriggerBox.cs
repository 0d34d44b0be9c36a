/*
 * A build condition that passes when OnEraseMachineWithinTriggerBoxMachinePlacedEventController
 * reports an erase of info inside the zone named by triggerZoneTag. A null info gives the ANY
 * wording in the name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("BuildMachine")]
public class OnEraseMachineWithinTriggerBox : SimpleIfCondition
{
    public override string name
    {
        get
        {
            if (info == null)
            {
                return $"On erasing <size=30>ANY</size> machine within {triggerZoneTag}";
            }
            else
            {
                bool isGeneric = false;
                if (info is GenericMachinePlacementSO generic)
                {
                    isGeneric = true;
                }
                return $"On erasing the {(isGeneric ? "generic" : info.PrefabFriendlyName())}<b>[name]</b> within {triggerZoneTag}";
            }
        }
    }

    [SerializeField] public BuilderInfo info;
    /// <summary>
    /// The tag is shown in the name and passed unchanged to the controller, which does the zone
    /// matching.
    /// </summary>
    [TriggerZoneTag] [SerializeField] public string triggerZoneTag;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return OnEraseMachineWithinTriggerBoxMachinePlacedEventController.Instance.CheckForMachine(info, triggerZoneTag);
    }
}
