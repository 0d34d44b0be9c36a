using System;

namespace PropStreaming
{
    /// <summary>
    /// Pools the lights of streamed props.
    /// </summary>
    [Serializable]
    public class LightManager
    {
    }
}
