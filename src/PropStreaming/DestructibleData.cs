namespace PropStreaming
{
    /// <summary>
    /// How a destructible prop type breaks.
    /// </summary>
    public class DestructibleData
    {
    }
}
