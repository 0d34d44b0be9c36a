// How a quest marker completes: once (Normal), never, or again and again.
public enum QuestState
{
    Normal,
    AlwaysIncomplete,
    Repeatable,
}
