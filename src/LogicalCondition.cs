using System;

// Conditions of this kind form an OR group in a quest's condition list (see QuestData.EvaluateStartCondition).
[Serializable]
public abstract class LogicalCondition : ProgressionCondition
{
}
