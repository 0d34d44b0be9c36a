/*
 * Dialogue and quest-count conditions that poll shared static state: a playback counter keyed by
 * code, the UI's active quest list, and the entries now playing. Each is a pass/fail check whose
 * progress is exactly 0 or 1, taken from Evaluate, so none shows a progress bar.
 */
using CatProtocol;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ConditionCategory("Dialogue")]
public class OnDialoguePlaybackEnded : ProgressionCondition
{
    [SerializeField]
    public NarrativeEntryData entry;

    public override string name => "Dialogue Line Ended";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A code that has never played is absent from the dictionary, so TryGetValue returns false
        // instead of throwing, and a recorded count of zero also fails.
        return DialoguePlaybackController.numberOfPlaybacksWithCodes.TryGetValue(entry.previewCode, out ushort counter) && counter > 0;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}

[System.Serializable]
[ConditionCategory("Quests")]
public class OnNumberOfActiveQuests : ProgressionCondition
{
    [SerializeField]
    public int amount;

    public override string name => $"Number Of Active Quests = {amount}";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Needs an exact count: with amount 2, both one and three active quests fail, and a
        // missing UI instance fails too.
        return QuestManagerUI.instance && QuestManagerUI.instance.activeQuests.Count == amount;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}

[System.Serializable]
[ConditionCategory("Dialogue")]
public class OnAlternateDialogueTriggered : ProgressionCondition
{
    public override string name => "Alternate Dialogue Triggered";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // True as soon as any playing entry is flagged alternate; with nothing playing the loop is
        // skipped and the result is false.
        foreach (NarrativeEntryData entry in DialoguePlaybackController.currentlyPlayingEntries)
        {
            if (entry.isAlternateDialogue)
                return true;
        }
        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}
