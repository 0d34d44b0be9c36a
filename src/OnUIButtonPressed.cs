/*
 * Fires when the questTracker entry named by tag on the client's local player has been updated up
 * to its max and is not AlwaysIncomplete. A Repeatable entry already at its max is reset and the
 * call still returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("UI")]
public class OnUIButtonPressed : SimpleIfCondition
{
    [QuestMarker]
    [SerializeField] public string tag;
    
    public override string name => "On UI Button Pressed";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var player = MultiplayerGameManager.instance.clientLocalPlayer;
        // Registers the local client static before its quest tracker is read.
        player.clientStatic.RegisterOnLocalClientStatic();

        var dict = player.clientStatic.quests.questTracker;

        if (!dict.ContainsKey(tag)) {
            Debug.LogError($"dict does not contain {tag}");
            return false;
        }

        var quest = dict[tag];
        int last = quest.lastUpdatedId;
        
        // For example, lastUpdatedId 0 with max 1 means the button press has not been recorded.
        if (last < quest.max)
            return false;

        switch (quest.state) {
            case QuestState.AlwaysIncomplete: return false;
            case QuestState.Repeatable: {
                if (quest.max == quest.current) {
                    player.clientStatic.quests.ResetQuest(tag);
                    quest = dict[tag];
                }
            }
            break;
        }

        return true;
    }
}
