using System.Collections.Generic;
using UnityEngine;

// A chunk of the world: its size, what it holds, and the machine grid cells and lifts in it.
public class RfTerrainChunk : MonoBehaviour
{
    public float chunkSize = 32f;
    public TrackedElements trackedElements = new TrackedElements();
    public List<int> gridIndices = new List<int>();
    public List<int> liftIndices = new List<int>();

    public class TrackedElements
    {
        public ChunkElements contained;

        public bool AreAnyElementsContained(ChunkElements elements)
        {
            return (contained & elements) != 0;
        }
    }
}
