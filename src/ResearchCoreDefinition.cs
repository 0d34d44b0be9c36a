/// <summary>
/// A research core: a resource of one core colour.
/// </summary>
public class ResearchCoreDefinition : ResourceInfo
{
    public enum CoreType
    {
        Red,
        Blue,
        Green,
        Magenta,
        Lemon,
        Ultraviolet
    }

    public CoreType coreType;
}
