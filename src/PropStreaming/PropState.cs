using System;

namespace PropStreaming
{
    /// <summary>
    /// What has happened to one prop since it was placed (kept beside its spawn data).
    /// </summary>
    [Serializable]
    public struct PropState
    {
    }
}
