/// <summary>
/// How Add found its slot: a new one past the old high-water mark, or a freed one reused.
/// </summary>
public enum N_STATE
{
    ACTIVE,
    EMPTY_REUSED
}
