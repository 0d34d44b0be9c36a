/// <summary>
/// A unique-id asset carrying one research tier and nothing else of its own.
/// </summary>
public class ProdTerminalConfig : UniqueIdScriptableObject
{
    public TechTreeState.ResearchTier tier;

}
