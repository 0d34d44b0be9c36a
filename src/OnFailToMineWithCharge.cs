/*
 * A mining condition that reads ChargeEventController.totalOffenceStatEvent, a list of
 * per-material stats. With materialType set, Evaluate passes when a stat for that material exists
 * and IsCompleted; with it null, any recorded stat passes, completed or not. The name colours the
 * text green or red from the first matching stat's completion. It falls back to red for a set
 * material with no stat and to green for ANY.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Mining")]
public class OnFailToMineWithCharge : OnFailToMineMaterial
{
    public override string name
    {
        get
        {
            var ev = ChargeEventController.Instance;
            if (ev.totalOffenceStatEvent.Count > 0)
            {
                foreach (var objective in ev.totalOffenceStatEvent)
                {
                    // Only the first matching stat decides the text; with materialType null, that
                    // is simply the first entry in the list.
                    if (materialType == null || objective.material == materialType)
                    {
                        if (objective.IsCompleted())
                        {
                            return $"<color=#{Colours.ColorToHex(Color.green)}>Mine <size=20>{objective.material.displayName} ore</size> with Charge</color>";
                        }
                        else
                        {
                            return $"<color=#{Colours.ColorToHex(Color.red)}>Mine <size=20>{objective.material.displayName} ore</size> with Charge</color>";
                        }
                    }
                }
            }

            if (materialType != null)
            {
                // Here the VoxelMaterial object itself is interpolated, not its displayName as in
                // the branches above.
                return $"<color=#{Colours.ColorToHex(Color.red)}>Mine <size=30>{materialType} ore</size> with Charge</color>";
            }

            return $"<color=#{Colours.ColorToHex(Color.green)}>Mine <size=30>ANY</size><size=20> ore</size> with Charge</color>";
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // If material type specified, check for a specific material
        if (materialType != null)
        {
            var ev = ChargeEventController.Instance;
            // Find returns the first stat for the material, or null when none has been recorded.
            var stat = ev.totalOffenceStatEvent.Find(s => s.material == materialType);
            if (stat == null)
            {
                return false;
            }

            return stat.IsCompleted();
        }
        // Else success on ANY involves any instance registered in 'OnFailToMineMaterialEventController'
        else
        {
            var ev = ChargeEventController.Instance;
            // Passes as soon as any stat is recorded, without checking IsCompleted.
            return ev.totalOffenceStatEvent.Count > 0;
        }
    }
}
