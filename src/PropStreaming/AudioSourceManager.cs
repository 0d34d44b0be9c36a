/*
 * Keeps a pool of StreamedAudioSource objects and lends them to the props of loaded chunks, one
 * object per sound entry of a prop's type. LoadChunk walks a chunk's prefabs and asks
 * PropManager.instance for each type's sound entries. It then calls PlaceAudioSource once for each
 * prop and each entry. UnloadChunk stops and deactivates every object placed for that chunk and
 * returns its slot to the free stack. Slots are indexes into audioSourcePool, and three maps tie
 * them to chunks and props: chunk to slots, prop lookup to slots, and slot back to prop lookup.
 * Init must run before any other call, since it creates the maps and the first pool objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PropStreaming
{
    [Serializable]
    public class AudioSourceManager
    {
        public StreamedAudioSource audioSourcePrefab;
        public Transform audioSourcePoolXfm;
        public StreamedAudioSource[] audioSourcePool;
        /// <summary>
        /// Chunk index to the slots placed for that chunk; UnloadChunk takes the whole entry out at
        /// once.
        /// </summary>
        public Dictionary<int, List<int>> audioSourceChunkIndexLookup;
        /// <summary>
        /// A prop can own several slots, one per sound entry of its type, hence a list per lookup.
        /// </summary>
        public Dictionary<InstanceLookup, List<int>> audioSourceInstanceLookup;
        /// <summary>
        /// Slot to the prop that owns it, so UnloadChunk can clear that prop's entry from
        /// audioSourceInstanceLookup.
        /// </summary>
        public Dictionary<int, InstanceLookup> audioSourceReverseInstanceLookup;
        /// <summary>
        /// Free slots; PlaceAudioSource pops from it and UnloadChunk pushes back.
        /// </summary>
        public Stack<int> audioSourceUnusedPoolInstances;
        public HashSet<int> loadedChunks;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(int audioSourcePoolStartSize)
        {
            audioSourcePool = new StreamedAudioSource[0];
            audioSourceChunkIndexLookup = new Dictionary<int, List<int>>();
            audioSourceInstanceLookup = new Dictionary<InstanceLookup, List<int>>();
            audioSourceReverseInstanceLookup = new Dictionary<int, InstanceLookup>();
            audioSourceUnusedPoolInstances = new Stack<int>();
            loadedChunks = new HashSet<int>();
            ExpandAudioSourcePool(audioSourcePoolStartSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandAudioSourcePool(int amountToAdd)
        {
            PropPool.Expand(ref audioSourcePool, audioSourcePrefab, audioSourcePoolXfm, audioSourceUnusedPoolInstances, amountToAdd);
        }

        /// <summary>
        /// Places the sounds of each prop of the chunk whose type has any.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadChunk(in ChunkData chunkData)
        {
            loadedChunks.Add(chunkData.chunkIndex);
            foreach (var prefab in chunkData.prefabData)
            {
                if (!PropManager.instance.GetAudioSourceData(prefab.typeID, out var audioData))
                    continue;
                // totalCount is set by PrefabData.Init; before that it is 0, so no sound is placed
                // for the type.
                for (int i = 0; i < prefab.totalCount; i++)
                    foreach (var data in audioData)
                        PlaceAudioSource(prefab.lookups[i], prefab.spawnData[i], data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceAudioSource(int chunkIndex, in StreamableAudio.AudioSourceData audioSourceData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceAudioSource(in InstanceLookup lookup, in SpawnData spawnData,
            in StreamableAudio.AudioSourceData audioSourceData)
        {
            // Pop throws on an empty Stack, so the pool grows first, by its current length or by 1
            // when empty: with 8 slots all in use, 8 more are asked for.
            if (audioSourceUnusedPoolInstances.Count == 0)
                ExpandAudioSourcePool(Mathf.Max(1, audioSourcePool.Length));
            int slot = audioSourceUnusedPoolInstances.Pop();
            var source = audioSourcePool[slot];
            source.transform.position = spawnData.position + audioSourceData.offset;
            source.gameObject.SetActive(true);
            source.Play(audioSourceData.eventPath);
            // The chunk key comes from the lookup, which PrefabData built from its own chunkIndex,
            // so it matches the index UnloadChunk is later called with.
            PropPool.AddSlot(audioSourceChunkIndexLookup, lookup.chunkIndex, slot);
            PropPool.AddSlot(audioSourceInstanceLookup, lookup, slot);
            audioSourceReverseInstanceLookup[slot] = lookup;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadChunk(in int chunkIndex)
        {
            loadedChunks.Remove(chunkIndex);
            // A chunk that got no sounds has no entry here, so it only leaves loadedChunks.
            if (!audioSourceChunkIndexLookup.Remove(chunkIndex, out var slots))
                return;
            foreach (int slot in slots)
            {
                audioSourcePool[slot].Stop();
                audioSourcePool[slot].gameObject.SetActive(false);
                // With several slots per prop this runs once per slot; after the first, Remove
                // finds nothing and returns false.
                audioSourceInstanceLookup.Remove(audioSourceReverseInstanceLookup[slot]);
                audioSourceReverseInstanceLookup.Remove(slot);
                audioSourceUnusedPoolInstances.Push(slot);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAudioSource(in InstanceLookup lookup)
        {
        }
    }
}
