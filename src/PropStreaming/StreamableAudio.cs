using System;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// A sound a streamed prop carries: an FMOD event played at an offset from the prop.
    /// </summary>
    public class StreamableAudio
    {
        [Serializable]
        public struct AudioSourceData
        {
            public string eventPath;
            public Vector3 offset;
        }
    }
}
