/*
 * Conditions tied to a quest asset's status. Each holds the database quest and can fetch the quest
 * system's copy. ChangeLockBecauseOfQuest makes a condition dormant or awake according to the
 * status it waits for, which subclasses choose by overriding unlockWhenQuestIsStatus. Waking calls
 * Init, and the two timer conditions use it to restart their countdown at timerDuration. Their
 * Evaluate then subtracts the frame's delta time on every call. The other conditions compare the
 * quest's current status with the one they wait for.
 */
using System.Collections.Generic;
using UnityEngine;
using CatProtocol;

[System.Serializable]
[ConditionCategory("Quests")]
public class QuestProgressionCondition : ProgressionCondition
{
    /// <summary>
    /// Each status is a distinct bit so ChangeLockBecauseOfQuest can test them with a bitwise AND.
    /// </summary>
    public enum QuestStatus
    {
        Unstarted = 1 << 0,
        Active = 1 << 1,
        Completed = 1 << 2,
    }

    [SerializeField]
    public QuestData quest;

    public QuestData Quest => quest;

    // The quest system runs copies of the database's quests; this is the copy of quest (null when unset).
    public QuestData questData => quest == null ? null : PlayerQuestSystem.instance.IdToQuestData(quest.GetId());

    public bool lockedBecauseOfQuest;

    /// <summary>
    /// The base condition waits for Unstarted; subclasses override this to wait for Active or
    /// Completed.
    /// </summary>
    public virtual QuestStatus unlockWhenQuestIsStatus => QuestProgressionCondition.QuestStatus.Unstarted;

    /// <summary>
    /// Goes dormant unless the current status shares a bit with the status this condition waits
    /// for; waking sets it up again, so a timer counts from the status change.
    /// </summary>
    public void ChangeLockBecauseOfQuest(QuestStatus currentStatus)
    {
        // Example: waiting for Active (2) while the quest is Active gives 2 & 2 = 2, so the
        // condition wakes; while it is Completed (4) the result is 4 & 2 = 0, so it goes dormant.
        dormant = !((currentStatus & unlockWhenQuestIsStatus) != 0);
        if (!dormant)
        {
            Init();
        }
    }

    public override string name => "Quest Condition Unknown";

    public override bool showProgressBar => false;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Reads the status from the serialized quest asset rather than from the copy returned by
        // questData, and needs an exact match instead of a shared bit.
        return quest.GetQuestStatus() == unlockWhenQuestIsStatus;
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}

[System.Serializable]
[ConditionCategory("Quests")]
public class OnQuestNotCompletedTimer : QuestProgressionCondition
{
    [SerializeField]
    public int timerDuration;

    public float currentTimer;

    public override string name => "Quest Not Completed After Timer";

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Active;

    public override void Init()
    {
        // Resets the countdown to the full duration in seconds whenever Setup, WakeUp or a wake in
        // ChangeLockBecauseOfQuest calls Init.
        currentTimer = timerDuration;
    }

    /// <summary>
    /// Each call subtracts the frame's time, so it must run once per frame for the timer to track
    /// seconds.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        currentTimer -= Time.deltaTime;
        // Example: with timerDuration 30 this becomes met after about 30 seconds of per-frame
        // calls and stays met unless the quest is Completed; the timer keeps counting below zero.
        return currentTimer <= 0 && quest.GetQuestStatus() != QuestProgressionCondition.QuestStatus.Completed;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Fraction of time left, falling from 1 toward 0 and below it once the timer runs out.
        return currentTimer / timerDuration;
    }
}

[System.Serializable]
[ConditionCategory("Quests")]
public class OnQuestAfterCompletedTimer : QuestProgressionCondition
{
    [SerializeField]
    public int timerDuration;

    public float currentTimer;

    public override string name => "Quest Completed After Timer";

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Completed;

    public override void Init()
    {
        // Restarts the wait after completion each time the condition is woken.
        currentTimer = timerDuration;
    }

    /// <summary>
    /// Decrements on every call, so evaluating twice in one frame halves the wait.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        currentTimer -= Time.deltaTime;
        // Met once the wait runs out; unlike the not-completed timer, it does not check the
        // quest's status again.
        return currentTimer <= 0;

    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return currentTimer / timerDuration;
    }
}

[System.Serializable]
[ConditionCategory("Quests")]
public class OnFinishQuest : QuestProgressionCondition
{
    public override string name => "Quest Finished";

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Completed;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return quest.GetQuestStatus() == unlockWhenQuestIsStatus;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}

[System.Serializable]
[ConditionCategory("Quests")]
public class OnStartQuest : QuestProgressionCondition
{
    public override string name => "Quest Started";

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Active;

    /// <summary>
    /// Empty override, so waking this condition has no state to reset.
    /// </summary>
    public override void Init()
    {

    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Met only while the quest is Active, so it turns false again once the quest completes.
        return quest.GetQuestStatus() == unlockWhenQuestIsStatus;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return Evaluate(otherConditions) ? 1 : 0;
    }
}
