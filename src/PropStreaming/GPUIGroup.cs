namespace PropStreaming
{
    /// <summary>
    /// A GPU-instanced draw group of one prefab type.
    /// </summary>
    public class GPUIGroup
    {
    }
}
