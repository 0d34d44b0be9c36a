/*
 * Holds the props of one chunk grouped by type, one PrefabData per type ID. Props arrive through
 * Register, which finds or creates the type's PrefabData and appends to its growable lists. Init
 * then builds prefabLookup from type ID to list position and has every PrefabData copy its lists
 * into arrays. Queries such as GetPrefabData go through prefabLookup and those arrays, so they see
 * only what was registered before the last Init.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PropStreaming
{
    public class ChunkData
    {
        public int chunkIndex;

        public List<PrefabData> prefabData;

        [System.NonSerialized] public Dictionary<int, int> prefabLookup;

        public StreamableLight.LightData[] lightData;

        public StreamableData.ColliderData[] colliderData;

        public StreamableAudio.AudioSourceData[] audioSourceData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            prefabLookup = new Dictionary<int, int>();
            // List positions are stored as values, so prefabData must not be reordered after Init
            // unless this map is rebuilt.
            for (int i = 0; i < prefabData.Count; i++)
            {
                prefabLookup[prefabData[i].typeID] = i;
                prefabData[i].Init();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Register(ref SpawnData spawnData, in PropState propState, in bool useGPUI, in int hardnessLevel)
        {
            var typeID = spawnData.typeID;
            // Linear search rather than prefabLookup, since Register runs before Init builds that
            // map; it keeps at most one PrefabData per type in the chunk.
            var prefab = prefabData.Find(p => p.typeID == typeID);
            if (prefab == null)
            {
                // useGPUI is taken only when the type is first seen in this chunk; later calls for
                // the same type keep the first value.
                prefab = new PrefabData
                {
                    chunkIndex = chunkIndex, typeID = typeID, useGPUI = useGPUI,
                    tempSpawnData = new List<SpawnData>(), tempPropStates = new List<PropState>(), tempLookups = new List<InstanceLookup>()
                };
                prefabData.Add(prefab);
            }
            // Returns the prop's index within its type in this chunk, which is also the index
            // stored in the InstanceLookup built for it.
            return prefab.Register(ref spawnData, propState, hardnessLevel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(in StreamableLight.LightData[] newLightData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(in StreamableData.ColliderData[] newColliderData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(in StreamableAudio.AudioSourceData[] newAudioSourceData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DamageProp(in InstanceLookup lookup, int hitStrength, float impactRadius, Vector3 impactPos,
            bool showImpactFX = false, bool forceDestroy = false)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdatePropScanProgress(int typeID, int index, float scanProgress)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MarkDetected(in ushort typeID, in ushort index)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unregister(in InstanceLookup lookup, in bool isLoading = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetTotalCountForPrefab(int id)
        {
            return ushort.MaxValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetAliveCountForPrefab(int id)
        {
            return ushort.MaxValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPrefabData(int id, out Matrix4x4[] matrices, out bool shouldSkip)
        {
            matrices = null;
            shouldSkip = false;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetForceNoGPUI(in int id)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ForceNoGPUI(int id, bool forceNoGPUI)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPrefabData(int id, int index, out SpawnData spawnData, out PropState propState)
        {
            // Both outputs stay default whenever false is returned.
            spawnData = default;
            propState = default;
            // Fails for a type missing from prefabLookup or an index at or past totalCount;
            // prefabLookup is null until Init has run.
            if (!prefabLookup.TryGetValue(id, out int slot) || index >= prefabData[slot].totalCount)
                return false;
            spawnData = prefabData[slot].spawnData[index];
            propState = prefabData[slot].propStates[index];
            return true;
        }
    }
}
