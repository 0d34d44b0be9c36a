/*
 * Fires when the scan-target entry for scannableObjectTag on the client's local player has been
 * updated up to its max, unless the entry is AlwaysIncomplete. A Repeatable entry at its max is
 * reset through the quest system and still reports true on that call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Scanning")]
public class OnScannedSpecificObject : SimpleIfCondition
{
    [QuestMarker]
    [SerializeField] public string scannableObjectTag;    

    public override string name => "On Scanned Specific Object";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var localPlayer = MultiplayerGameManager.instance.GetClientLocalPlayer();
        // Reads scanTargetMaxCount on the client's local player, whereas the event variant reads
        // questTracker on the quest-update player.
        var dict = localPlayer.clientStatic.quests.scanTargetMaxCount;
        
        if (!dict.ContainsKey(scannableObjectTag)) {
            Debug.LogError($"dict does not contain {scannableObjectTag}");
            return false;
        }

        var quest = dict[scannableObjectTag];
        int last = quest.lastUpdatedId;

        // For example, lastUpdatedId 1 against max 2 keeps the condition unmet.
        if (last < quest.max)
            return false;

        switch (quest.state) {
            case QuestState.AlwaysIncomplete: return false;
            case QuestState.Repeatable: {
                if (quest.max == quest.current) {
                    localPlayer.clientStatic.quests.ResetQuest(scannableObjectTag);
                    quest = dict[scannableObjectTag];
                }
            }
            break;
        }
        
        return true;
    }
}
