/// <summary>
/// How a machine's look depends on the map; anything above None makes its list track map markers.
/// </summary>
public enum MapDependentChangeType
{
    None
}
