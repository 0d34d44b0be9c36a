/*
 * Fires once the quest tracker entry named by _questMarker has been updated up to its max, unless
 * its state is AlwaysIncomplete. A Repeatable entry whose current has reached max is reset through
 * the quest system in the same call that reports true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Trigger")]
public class OnInteraction : SimpleIfCondition
{
    [QuestMarker]
    [SerializeField] public string _questMarker;
    
    public override string name => "On Interaction";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var player = MultiplayerGameManager.instance.GetPlayerForQuestUpdate();
        var dict = player.clientStatic.quests.questTracker;

        // An unknown marker is logged and treated as not met.
        if (!dict.ContainsKey(_questMarker)) {
            Debug.LogError($"dict does not contain {_questMarker}");
            return false;
        }

        var marker = dict[_questMarker];
        int last = marker.lastUpdatedId;

        // For example, lastUpdatedId 2 with max 3 means the interaction is not yet complete.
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
