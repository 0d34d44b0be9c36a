/*
 * Drives the grow-plant quest for targetPlant from the planters in the grid cells around the
 * parent progression source. Evaluate returns false on every path. Its effect is to update the
 * local player's quest entry, log each matching planter's production, and push the quest's current
 * value to the player instance. Progress reads that same entry's current, and progressMax is
 * amount, so the progress bar tracks the quest count.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Planter")]
public class OnPlanterGrowsResources : ProgressionCondition
{
    [Tooltip("Target plant to check.")]
    [SerializeField] public ResourceInfo targetPlant;

    [Tooltip("Target amount of target plant grown.")]
    [SerializeField] public int amount;

    public override string name => "On Planter Grows Resources";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);
        
        ref var list = ref StaticLibrary.MachineTypeGrid;
        // A ref to the planter slot of the machine grid, written back below when any planter
        // reports a change.
        ref var activePlanters = ref list[GridHash.Planter];

        foreach (var c in chunks) {
            ProgressionHelper.GetGridHashesOnChunk(c, out var gridIndices);
            
            foreach (var g in gridIndices) {
                if (list[g] == null)
                    continue;

                var propDirty = false;

                // Each matching planter of this cell runs the quest checks below, and then logs its
                // production, so every planter is logged once.
                for (int i = 0; i < list[g].Count; i++) {
                    var planter = list[g][i];
                    if (planter == null)
                        continue;

                    if (planter.plantToGrow == targetPlant) {
                        var localPlayer = MultiplayerGameManager.instance.GetClientLocalPlayer();
                        var dict = localPlayer.clientStatic.quests.growTargetPlantMaxCount;

                        if (!dict.ContainsKey(targetPlant)) {
                            Debug.LogError($"dict does not contain {targetPlant}");
                            continue;
                        }

                        var quest = dict[targetPlant];
                        // Planters are skipped until the quest entry has been updated up to its
                        // max.
                        if (quest.lastUpdatedId < quest.max) {
                            continue;
                        }

                        switch (quest.state) {
                            case QuestState.AlwaysIncomplete: continue;
                            case QuestState.Repeatable: {
                                if (quest.max == quest.current) {
                                    // A Repeatable quest that has reached its max gets a new max.
                                    // Unity's integer Random.Range excludes the upper bound, so
                                    // the value is 5 to 14.
                                    localPlayer.clientStatic.quests.growTargetPlantMaxCount[targetPlant].max = UnityEngine.Random.Range(5, 15);
                                    quest = dict[targetPlant];
                                    quest.progressUiDirty = true;
                                }
                                break;
                            }
                        }

                        if (!quest.opened) {
                            // float.MinValue marks an entry whose first open has not been
                            // recorded; the current level time is stored once.
                            if (quest.firstOpenedTime == float.MinValue) {
                                quest.firstOpenedTime = Time.timeSinceLevelLoad;
                            }

                            // An unopened quest waits 10 seconds after it was first seen; for
                            // example, first seen at 30 s means planters log from 40 s on.
                            if (Time.timeSinceLevelLoad - quest.firstOpenedTime < 10f) {
                                continue;
                            }
                        }

                        // Each call's result is ORed into propDirty, so one changed planter is
                        // enough to write the slot back.
                        var dirty = planter.ex.LogResourceProductionAdditively();
                        propDirty |= dirty;

                        localPlayer.playerInstance.SetQuestValue(targetPlant, quest.current);
                    }
                }

                // Reassigns the planter slot from the ref taken before the loops, once per cell
                // that changed.
                if (propDirty) {
                    list[GridHash.Planter] = activePlanters;
                }
            }
        }

        return false;
    }

    public override bool showProgressBar => true;

    public override int progressMax {
        get => amount;
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        var player = MultiplayerGameManager.instance.GetClientLocalPlayer();

        if (player == null) return 0f;

        var dict = player.clientStatic.quests.growTargetPlantMaxCount;

        if (!dict.ContainsKey(targetPlant))
            return 0f;

        // A missing player or quest entry reads as 0 progress.
        return dict[targetPlant].current;
    }
}
