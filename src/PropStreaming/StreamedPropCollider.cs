using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// A pooled plain collider of a streamed chunk.
    /// </summary>
    public class StreamedPropCollider : MonoBehaviour
    {
    }
}
