public class ProdTerminalConfig : UniqueIdScriptableObject
{
    public TechTreeState.ResearchTier tier;

    public int id => uniqueID;
}
