/// <summary>
/// A tech-tree node. Whether the player has it is kept in TechTreeState.
/// </summary>
public class Unlock : UniqueIdScriptableObject
{
    // The tech tree's columns.
    public enum TechCategory
    {
        Production,
        Logistics,
        Agriculture,
        Power
    }

    public TechTreeState.ResearchTier tier;
    public TechCategory category;
    public string displayName;
    public string description;
    public UnityEngine.Sprite sprite;
    // Paid from the player's inventory when activated.
    public ResearchCoreDefinition.CoreType coreTypeNeeded;
    public int coresNeeded;
    // All must be active before this one can be.
    public System.Collections.Generic.List<Unlock> dependencies = new System.Collections.Generic.List<Unlock>();

    public bool GetIsUnlocked()
    {
        return TechTreeState.Instance.DoesPlayerHaveUnlocked(this);
    }

    public bool alreadyUnlocked => GetIsUnlocked();

    // What the quest conditions read.
    public int UniqueID => uniqueID;
    public bool IsAcquired => GetIsUnlocked();
    public bool activated => GetIsUnlocked();
    public string Description => description;

    public bool IsDiscovered()
    {
        return TechTreeState.Instance.IsTierDiscovered(tier);
    }

    [System.NonSerialized]
    public UnlockStatus status;
}
