/*
 * A pickaxe fail-to-mine condition reading PickaxeEventController.totalOffenceStatEvent. Evaluate
 * passes for a set materialType only if its stat exists and IsCompleted; an unset one passes once
 * any stat is recorded. The name shows green text when the first matching stat is completed and
 * red when it is not or is missing. When no material is set and nothing is recorded, it shows
 * green.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Mining")]
public class OnFailToMineWithPickaxe : OnFailToMineMaterial
{
    public override string name
    {
        get
        {
            var ev = PickaxeEventController.Instance;
            if (ev.totalOffenceStatEvent.Count > 0)
            {
                foreach (var objective in ev.totalOffenceStatEvent)
                {
                    // The first stat that passes the filter decides the colour; with no material
                    // set, that is always the list's first entry.
                    if (materialType == null || objective.material == materialType)
                    {
                        if (objective.IsCompleted())
                        {
                            return $"<color=#{Colours.ColorToHex(Color.green)}>Mine <size=20>{objective.material.displayName} ore</size> with pickaxe</color>";
                        }
                        else
                        {
                            return $"<color=#{Colours.ColorToHex(Color.red)}>Mine <size=20>{objective.material.displayName} ore</size> with pickaxe</color>";
                        }
                    }
                }
            }

            if (materialType != null)
            {
                // The material itself is interpolated, as no stat exists to supply a displayName.
                return $"<color=#{Colours.ColorToHex(Color.red)}>Mine <size=20>{materialType} ore</size> with pickaxe</color>";
            }

            return $"<color=#{Colours.ColorToHex(Color.green)}>Mine <size=30>ANY</size><size=20> ore</size> with pickaxe</color>";
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // If material type specified, check for a specific material
        if (materialType != null)
        {
            var ev = PickaxeEventController.Instance;
            // Null from Find means this material has no recorded stat yet, which fails the
            // condition.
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
            var ev = PickaxeEventController.Instance;
            // On the ANY path, a recorded stat counts even if it is not completed.
            return ev.totalOffenceStatEvent.Count > 0;
        }
    }
}
