/*
 * Applies the same completion test as the interaction condition: the questTracker entry for
 * _questMarker on the quest-update player must be updated up to its max and must not be
 * AlwaysIncomplete. A Repeatable entry whose current equals max is reset in the same call that
 * returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Trigger")]
public class TriggerInteraction : SimpleIfCondition
{
    [QuestMarker]
    [SerializeField] public string _questMarker;
    
    public override string name => "On Trigger Interaction";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var player = MultiplayerGameManager.instance.GetPlayerForQuestUpdate();
        var dict = player.clientStatic.quests.questTracker;

        // Unknown markers log an error and count as unmet.
        if (!dict.ContainsKey(_questMarker)) {
            Debug.LogError($"dict does not contain {_questMarker}");
            return false;
        }

        var marker = dict[_questMarker];
        int last = marker.lastUpdatedId;

        // For example, lastUpdatedId 4 against max 5 keeps the trigger closed.
        if (last < marker.max)
            return false;

        switch (marker.state) {
            case QuestState.AlwaysIncomplete: return false;
            case QuestState.Repeatable: {
                if (marker.max == marker.current) {
                    player.clientStatic.quests.ResetQuest(_questMarker);
                    marker = dict[_questMarker];
                }
            }
            break;
        }

        return true;
    }
}
