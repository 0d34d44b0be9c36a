using System;

namespace PropStreaming
{
    /// <summary>
    /// Pools the renderers of streamed props that are not GPU instanced.
    /// </summary>
    [Serializable]
    public class RendererManager
    {
    }
}
