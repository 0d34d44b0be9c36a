using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// A pooled interaction volume: its collider stands for the prop named by lookup while placed.
    /// </summary>
    public class Frobbable : MonoBehaviour
    {
        public InstanceLookup lookup;
    }
}
