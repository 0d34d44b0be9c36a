using PropStreaming;
using UnityEngine;

namespace Autonomy.PropStreaming
{
    public static class InstanceHandleUtility
    {
        // Invalid for a collider that is no streamed prop's volume.
        public static InstanceHandle TryGetAsInstanceSegment(Collider collider)
        {
            return new InstanceHandle { frob = collider.GetComponent<Frobbable>() };
        }
    }
}
