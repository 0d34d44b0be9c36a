/*
 * Applies the same completion test as the scan-target condition, but to the questTracker entry for
 * scannableObjectTag of the player returned for quest updates. Entries marked AlwaysIncomplete
 * never fire; a Repeatable entry whose current equals max is reset and the call still returns
 * true.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Scanning")]
public class OnScannedSpecificObjectEvent : SimpleIfCondition
{
    [QuestMarker]
    [SerializeField] public string scannableObjectTag;    

    public override string name => "On Scanned Specific Object Event";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var player = MultiplayerGameManager.instance.GetPlayerForQuestUpdate();
        var dict = player.clientStatic.quests.questTracker;

        // Missing tags are logged as errors and count as unmet.
        if (!dict.ContainsKey(scannableObjectTag)) {
            Debug.LogError($"dict does not contain {scannableObjectTag}");
            return false;
        }

        var quest = dict[scannableObjectTag];
        int last = quest.lastUpdatedId;

        // The entry must be updated up to max, for example 3 of 3, before its state is consulted.
        if (last < quest.max)
            return false;

        switch (quest.state) {
            case QuestState.AlwaysIncomplete: return false;
            case QuestState.Repeatable: {
                if (quest.max == quest.current) {
                    player.clientStatic.quests.ResetQuest(scannableObjectTag);
                    quest = dict[scannableObjectTag];
                }
            }
            break;
        }

        return true;
    }
}
