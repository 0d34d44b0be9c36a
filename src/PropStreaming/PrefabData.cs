/*
 * Stores the props of one type within one chunk in two stages. Register appends the spawn data,
 * the state and a newly built InstanceLookup to growable lists. Init then copies those lists into
 * the arrays and sets the counts that readers use. Index i refers to the same prop in spawnData,
 * propStates and lookups.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

namespace PropStreaming
{
    public class PrefabData
    {
        /// <summary>
        /// Chunk that this type's props belong to; written into every lookup that Register builds.
        /// </summary>
        public int chunkIndex;

        public ushort typeID;

        public bool useGPUI;

        public bool forceNOGPUI;

        public GameObject prefab;

        public SpawnData[] spawnData;

        public PropState[] propStates;

        public InstanceLookup[] lookups;

        public Matrix4x4[] realtimeMatrices;

        [System.NonSerialized] public ushort aliveCount;
        /// <summary>
        /// Number of entries in the arrays, set by Init; readers use it as the loop and bounds
        /// limit.
        /// </summary>
        [System.NonSerialized] public ushort totalCount;
        [System.NonSerialized] public bool shouldSkip;

        public List<SpawnData> tempSpawnData;
        public List<PropState> tempPropStates;
        public List<InstanceLookup> tempLookups;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            // The temp lists are kept, so calling Init again rebuilds the arrays with every prop
            // registered so far.
            spawnData = tempSpawnData.ToArray();
            propStates = tempPropStates.ToArray();
            lookups = tempLookups.ToArray();
            // The length is cast to ushort, so more than 65535 entries would wrap both counts.
            totalCount = aliveCount = (ushort)spawnData.Length;
        }

        /// <summary>
        /// Adds a prop to the growable lists; Init moves them into the arrays. Returns its index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Register(ref SpawnData spawnData, in PropState propState, in int hardnessLevel)
        {
            // The index is read before the add, so the first prop gets 0, the second 1, and so on.
            int index = tempSpawnData.Count;
            tempSpawnData.Add(spawnData);
            tempPropStates.Add(propState);
            // The index is cast to ushort here, so an index of 65536 would be stored as 0.
            tempLookups.Add(new InstanceLookup(chunkIndex, typeID, (ushort)index));
            return index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unregister(in InstanceLookup lookup, in bool isLoading = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterVoxelAssociations(in VoxelAssociations voxelAssoc, in InstanceLookup lookup,
            in int hardnessLevel)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterVoxelAssociations(int index, int hardnessLevel)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DamageProp(in InstanceLookup lookup, int hitStrength, float impactRadius, Vector3 impactPos,
            bool showImpactFX = false, bool forceDestroy = false)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdatePropScanProgress(int index, float scanProgress)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MarkDetected(in ushort index)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDamageState(int index, out PropState propState)
        {
            propState = default;
            return false;
        }
    }
}
