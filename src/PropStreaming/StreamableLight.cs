using System;

namespace PropStreaming
{
    /// <summary>
    /// A light a streamed prop or chunk carries.
    /// </summary>
    public class StreamableLight
    {
        [Serializable]
        public struct LightData
        {
        }
    }
}
