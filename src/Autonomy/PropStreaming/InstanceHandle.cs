using PropStreaming;

namespace Autonomy.PropStreaming
{
    /// <summary>
    /// A collider seen as part of a streamed prop: the interaction volume placed for it.
    /// </summary>
    public struct InstanceHandle
    {
        public Frobbable frob;

        public bool isValid => frob != null && frob.lookup != null;
    }
}
