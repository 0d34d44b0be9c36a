/*
 * Scene component that owns the chunk grid of props and drives the per-chunk streaming of frobs
 * and sounds. Awake publishes it as PropManager.instance and runs Init, which builds the 256
 * chunks and registers every serialized spawn data collection into them. Init then finalizes each
 * chunk and sets up the frob and audio managers. Each LateUpdate, first for frobs and then for
 * sounds, it measures every chunk's ground distance to the player against that subsystem's range.
 * It then has the manager unload chunks that left range and load those that entered.
 * propDataLookup, keyed by type ID, holds the per-type data that the managers query through
 * GetFrobbableData and GetAudioSourceData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using NaughtyAttributes;
using Rewired.Utils;
using UnityEngine;

namespace PropStreaming
{
    public class PropManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the managers reach prop type data through it whenever they load a chunk.
        /// </summary>
        public static PropManager instance;

        /// <summary>
        /// One ChunkData per grid cell, indexed by chunk index and built by InitChunkData.
        /// </summary>
        [System.NonSerialized] public ChunkData[] chunkDataArray;

        public static Matrix4x4 zeroMatrix;

        public bool[] chunksToUpdate;

        public bool hasChunkToUpdate;

        public Dictionary<int, int> gpuiGroupLookup;

        public GPUIGroup[] gpuiGroups;
        public RendererManager rendererManager;
        public FrobManager frobManager;
        public LightManager lightManager;
        public AudioSourceManager audioSourceManager;

        public float rendererRange;
        public float lightRange;
        /// <summary>
        /// Chunks whose ground distance from the player is at most this value get frobs; see
        /// UpdateChunksInRange.
        /// </summary>
        public float frobRange;
        /// <summary>
        /// The same rule for sounds, applied independently of frobRange.
        /// </summary>
        public float audioRange;

        [Space(10)] public int forceNoGPUIThreshold;

        /// <summary>
        /// Passed to frobManager.Init as the first size of the box frob pool.
        /// </summary>
        [Space(10)] public int startBoxPoolCount;
        public int startCapsulePoolCount;
        public int startSpherePoolCount;
        public int startLightPoolCount;
        public int startFastGIPoolCount;
        public int startRendererPoolCount;
        /// <summary>
        /// First size of the audio source pool, which grows on demand after that.
        /// </summary>
        public int startAudioSourcePoolCount;

        [System.NonSerialized] public Dictionary<int, int> maxCountInGivenChunk;
        /// <summary>
        /// Type ID to the type's data, filled by Register from each collection's propTypes; a later
        /// collection with the same type ID replaces the earlier entry.
        /// </summary>
        [System.NonSerialized] public Dictionary<int, StreamableData> propDataLookup;

        public static Vector3 vector3one;

        [System.NonSerialized] public bool hasInit;

        [System.NonSerialized] public List<SpawnDataCollection> tempRegisteredSpawnDataCollections;
        /// <summary>
        /// Collections registered into the chunks during Init, in array order.
        /// </summary>
        public SpawnDataCollection[] registeredSpawnDataCollections;

        public List<(string, int)> registeredSpawnDataCollectionIDs;

        public List<GPUIGroup> tempGpuiGroups;

        public bool[] currentLightChunksInRange;
        public bool[] lightChunksToLoad;
        public bool[] lightChunksToUnload;
        public bool[] lightVisibleChunks;
        public bool[] lightChunksToShow;
        public bool[] lightChunksToHide;

        /// <summary>
        /// Frob in-range flags per chunk from the last update; the load and unload arrays hold only
        /// the changes found in the latest update.
        /// </summary>
        public bool[] currentFrobChunksInRange;
        public bool[] frobChunksToLoad;
        public bool[] frobChunksToUnload;

        /// <summary>
        /// The same three-array scheme, used for sounds.
        /// </summary>
        public bool[] currentAudioSourceChunksInRange;
        public bool[] audioSourceChunksToLoad;
        public bool[] audioSourceChunksToUnload;

        public bool[] currentGpuiChunksInRange;
        public bool[] gpuiChunksToLoad;
        public bool[] gpuiChunksToUnload;
        public bool[] gpuiVisibleChunks;

        public bool[] gpuiChunksToShow;
        public bool[] gpuiChunksToHide;

        public bool shouldRecomputeRenderers;
        public bool[] rendererChunksToForceReload;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Awake()
        {
            // Set before Init, so the managers' later loads can call back through instance.
            instance = this;
            Init();
        }

        /// <summary>
        /// Each subsystem keeps the chunks within its range of the player loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LateUpdate()
        {
            // Frobs are updated before sounds, and each pass keeps its own in-range state.
            UpdateFrobManager();
            UpdateAudioSourceManager();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            propDataLookup = new Dictionary<int, StreamableData>();
            // The grid must exist before collections register into it, and chunks are finalized
            // only after all registration, since chunk Init turns each type's lists into the
            // arrays that loading reads.
            InitChunkData();

            foreach (var collection in registeredSpawnDataCollections)
                Register(collection);

            foreach (var chunk in chunkDataArray)
                chunk.Init();

            // The managers' flag arrays are sized from chunkDataArray, so these calls need
            // InitChunkData to have run.
            InitFrobManager();
            InitAudioSourceManager();
            // Set only after every step above has completed.
            hasInit = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetForGameClose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNumTypes()
        {
            // Counts the distinct type IDs across all registered collections.
            return propDataLookup.Count;
        }

        /// <summary>
        /// The world is a square of ChunksPerSide by ChunksPerSide chunks of ChunkSize metres
        /// (x and z), centred on the origin; a chunk's index is x + z * ChunksPerSide.
        /// </summary>
        public const float ChunkSize = 64f;
        public const int ChunksPerSide = 16;

        /// <summary>
        /// Example: (-10, 0, 130) gives x = floor(-0.16) + 8 = 7 and z = floor(2.03) + 8 = 10, so
        /// the index is 7 + 10 * 16 = 167. Positions outside the 1024-metre square are clamped into
        /// the edge chunks.
        /// </summary>
        public static int GetChunkIndex(Vector3 position)
        {
            int x = Mathf.Clamp(Mathf.FloorToInt(position.x / ChunkSize) + ChunksPerSide / 2, 0, ChunksPerSide - 1);
            int z = Mathf.Clamp(Mathf.FloorToInt(position.z / ChunkSize) + ChunksPerSide / 2, 0, ChunksPerSide - 1);
            return x + z * ChunksPerSide;
        }

        // Distance on the ground (x, z) from position to the nearest point of the chunk.
        public static float DistanceToChunk(int chunkIndex, Vector3 position)
        {
            // Reverses GetChunkIndex: chunk 167 has column 167 % 16 = 7 and row 167 / 16 = 10, so
            // its minimum corner is ((7 - 8) * 64, 0, (10 - 8) * 64) = (-64, 0, 128).
            var min = new Vector3(chunkIndex % ChunksPerSide - ChunksPerSide / 2, 0f, chunkIndex / ChunksPerSide - ChunksPerSide / 2) * ChunkSize;
            // Clamping x and z into the square finds the nearest point; keeping y makes height
            // drop out, and a position inside the chunk gives 0.
            var nearest = new Vector3(Mathf.Clamp(position.x, min.x, min.x + ChunkSize), position.y, Mathf.Clamp(position.z, min.z, min.z + ChunkSize));
            return Vector3.Distance(position, nearest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitChunkData()
        {
            // 16 × 16 = 256 chunks, each starting with an empty prefab list.
            chunkDataArray = new ChunkData[ChunksPerSide * ChunksPerSide];
            for (int i = 0; i < chunkDataArray.Length; i++)
                chunkDataArray[i] = new ChunkData { chunkIndex = i, prefabData = new List<PrefabData>() };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitRendererManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitGPUIGroups()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitFrobManager()
        {
            // All three start false, so the first update loads every chunk that is in range.
            currentFrobChunksInRange = new bool[chunkDataArray.Length];
            frobChunksToLoad = new bool[chunkDataArray.Length];
            frobChunksToUnload = new bool[chunkDataArray.Length];
            frobManager.Init(startBoxPoolCount, startSpherePoolCount, startCapsulePoolCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitLightManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitAudioSourceManager()
        {
            currentAudioSourceChunksInRange = new bool[chunkDataArray.Length];
            audioSourceChunksToLoad = new bool[chunkDataArray.Length];
            audioSourceChunksToUnload = new bool[chunkDataArray.Length];
            audioSourceManager.Init(startAudioSourcePoolCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterStreamableCollection(in SpawnDataCollection[] spawnDataCollections, in string registeredID)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateCollider(in StreamableData.ColliderData data)
        {
            // A collider is usable only when all three size components are positive; zero or
            // negative on any axis fails.
            return data.size.x > 0f && data.size.y > 0f && data.size.z > 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TestAllSpawnData(in SpawnDataCollection[] spawnDataCollections, in string registeredID, UnityEngine.Object context = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitAllFrillboxes()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(in SpawnDataCollection spawnDataCollection)
        {
            foreach (var propType in spawnDataCollection.propTypes)
                propDataLookup[propType.typeID] = propType;

            // Each spawn goes to the chunk containing its position, with a default state, GPUI off
            // and hardness 0.
            foreach (var spawn in spawnDataCollection.spawnData)
            {
                // Copied to a local because ChunkData.Register takes it by ref, which a foreach
                // variable cannot be.
                var spawnData = spawn;
                chunkDataArray[GetChunkIndex(spawnData.position)].Register(ref spawnData, default(PropState), false, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePropFromGroups(InstanceLookup lookup)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLightManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFrobManager()
        {
            UpdateChunksInRange(frobRange, currentFrobChunksInRange, frobChunksToLoad, frobChunksToUnload);
            for (int i = 0; i < chunkDataArray.Length; i++)
            {
                // UpdateChunksInRange sets at most one of the two flags per chunk, since loading
                // needs the chunk in range now and unloading needs it out of range.
                if (frobChunksToUnload[i])
                    frobManager.UnloadChunk(i);
                if (frobChunksToLoad[i])
                    frobManager.LoadChunk(chunkDataArray[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAudioSourceManager()
        {
            UpdateChunksInRange(audioRange, currentAudioSourceChunksInRange, audioSourceChunksToLoad, audioSourceChunksToUnload);
            for (int i = 0; i < chunkDataArray.Length; i++)
            {
                if (audioSourceChunksToUnload[i])
                    audioSourceManager.UnloadChunk(i);
                if (audioSourceChunksToLoad[i])
                    audioSourceManager.LoadChunk(chunkDataArray[i]);
            }
        }

        // Marks the chunks that came within range of the player to load and those that left it to
        // unload.
        void UpdateChunksInRange(float range, bool[] inRange, bool[] toLoad, bool[] toUnload)
        {
            var position = Player.instance.transform.position;
            for (int i = 0; i < chunkDataArray.Length; i++)
            {
                // The test is inclusive: a chunk exactly at range distance counts, and with range
                // 0 only chunks whose square touches the player's ground position are in range.
                bool now = DistanceToChunk(i, position) <= range;
                // A chunk is flagged to load on the update it enters range and to unload on the
                // update it leaves; staying in or staying out sets neither flag.
                toLoad[i] = now && !inRange[i];
                toUnload[i] = !now && inRange[i];
                inRange[i] = now;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateGPUIArrays()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRendererManager(bool changeInLoadRange, bool changeInVisibility)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPropData(in InstanceLookup lookup, out SpawnData spawnData)
        {
            // Calls the three-output overload and discards the state.
            return GetPropData(lookup, out spawnData, out _);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPropData(in InstanceLookup lookup, out PropState propState)
        {
            propState = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPropData(in InstanceLookup lookup, out SpawnData spawnData, out PropState propState)
        {
            spawnData = default;
            propState = default;
            // Resolves the lookup in three steps: chunk, then type, then index within the type. An
            // out-of-grid chunk, an unknown type or a too-large index gives false with default
            // outputs.
            return GetChunkData(lookup.chunkIndex, out var chunk) && chunk.GetPrefabData(lookup.typeID, lookup.index, out spawnData, out propState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ValidateProp(in InstanceLookup lookup)
        {
            // True when the lookup is non-null and resolves to a stored prop.
            return lookup != null && GetPropData(lookup, out SpawnData _);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DamageProp(in InstanceLookup lookup, int hitStrength, float impactRadius, Vector3 impactPos,
            bool showImpactFX = false, bool forceDestroy = false)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdatePropScanProgress(in InstanceLookup lookup, float scanProgress)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MarkPropDetected(in InstanceLookup lookup)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPropState(in InstanceLookup lookup, out PropState propState)
        {
            propState = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDestructibleData(in ushort typeID, out DestructibleData destructibleData)
        {
            destructibleData = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDestructibleData(in InstanceLookup lookup, out DestructibleData destructibleData)
        {
            destructibleData = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetFrobbableData(in ushort typeID, out StreamableData frobbableData)
        {
            // TryGetValue fails first for unknown types, so the collider is checked only for known
            // ones; frobbableData is still filled in when the collider check fails.
            return propDataLookup.TryGetValue(typeID, out frobbableData) && ValidateCollider(frobbableData.frobCollider);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetScannableData(in ushort typeID, out ScannableData scanData)
        {
            // Null for unknown types and for types without scannable data; both cases return
            // false.
            scanData = propDataLookup.TryGetValue(typeID, out var data) ? data.scannableData : null;
            return scanData != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetLightData(in ushort typeID, out StreamableLight.LightData[] lightData)
        {
            lightData = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetAudioSourceData(in ushort typeID, out StreamableAudio.AudioSourceData[] audioSourceData)
        {
            // False for unknown types, for types without an array and for types with an empty
            // array.
            audioSourceData = propDataLookup.TryGetValue(typeID, out var data) ? data.audioSources : null;
            return audioSourceData != null && audioSourceData.Length > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetPropName(in InstanceLookup lookup)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterProp(in InstanceLookup lookup, in bool isLoading = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetChunkData(in int chunkID, out ChunkData chunk)
        {
            // Range check against the grid; an invalid index yields a null chunk and false.
            bool valid = chunkID >= 0 && chunkID < chunkDataArray.Length;
            chunk = valid ? chunkDataArray[chunkID] : null;
            return valid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderOutline(InstanceLookup lookup)
        {
        }
    }
}
