/// <summary>
/// Holds only a nested machine size category enum with no named values.
/// </summary>
public class ProceduralObject
{
    public enum MachineSizeCategory
    {
    }
}
