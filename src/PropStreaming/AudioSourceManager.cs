using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// Serializable and not a MonoBehaviour, so Unity stores it inside its owner. Its prefab and
    /// pool-parent fields are set in the Inspector.
    /// </summary>
    [Serializable]
    public class AudioSourceManager
    {
        public StreamedAudioSource audioSourcePrefab;
        public Transform audioSourcePoolXfm;
        public StreamedAudioSource[] audioSourcePool;
        /// <summary>
        /// Three maps track each pooled source: chunk index to pool slots, instance to pool slots,
        /// and pool slot back to its instance. A slot that changes hands must be updated in all
        /// three maps, and in loadedChunks where a chunk is affected.
        /// </summary>
        public Dictionary<int, List<int>> audioSourceChunkIndexLookup;
        public Dictionary<InstanceLookup, List<int>> audioSourceInstanceLookup;
        public Dictionary<int, InstanceLookup> audioSourceReverseInstanceLookup;
        /// <summary>
        /// Free pool slot indices. A slot is pushed back here on removal, so later placements reuse
        /// it before the pool has to grow.
        /// </summary>
        public Stack<int> audioSourceUnusedPoolInstances;
        public HashSet<int> loadedChunks;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(int audioSourcePoolStartSize)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandAudioSourcePool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadChunk(in ChunkData chunkData)
        {
        }

        /// <summary>
        /// There are two kinds of placement: this overload places a chunk's own audio data, and the
        /// next one places audio for one prop instance, which RemoveAudioSource can later find by
        /// its lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceAudioSource(int chunkIndex, in StreamableAudio.AudioSourceData audioSourceData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceAudioSource(in InstanceLookup lookup, in SpawnData spawnData,
            in StreamableAudio.AudioSourceData audioSourceData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadChunk(in int chunkIndex)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAudioSource(in InstanceLookup lookup)
        {
        }
    }
}
