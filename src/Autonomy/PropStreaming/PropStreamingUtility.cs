using PropStreaming;

namespace Autonomy.PropStreaming
{
    public static class PropStreamingUtility
    {
        // The prop a handle stands for, while the prop manager still holds it.
        public static bool TryGetLookup(InstanceHandle handle, out InstanceLookup lookup)
        {
            lookup = handle.frob.lookup;
            return PropManager.instance.ValidateProp(lookup);
        }
    }
}
