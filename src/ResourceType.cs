/// <summary>
/// A resource category: either none or power.
/// </summary>
public enum ResourceType
{
    None,
    Power
}
