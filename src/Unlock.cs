/// <summary>
/// A tech-tree node. Whether the player has it is kept in TechTreeState.
/// </summary>
public class Unlock : UniqueIdScriptableObject
{
    public TechTreeState.ResearchTier tier;

    public bool GetIsUnlocked()
    {
        return TechTreeState.Instance.DoesPlayerHaveUnlocked(this);
    }
}
