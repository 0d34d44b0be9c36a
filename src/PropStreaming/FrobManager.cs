using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// Pools the interaction volumes (frobs) and plain colliders for box, sphere and capsule
    /// shapes. Each shape has its own prefab, parent transform, array, lookups and free-slot stack.
    /// </summary>
    [Serializable]
    public class FrobManager
    {
        /// <summary>
        /// Reusable int lists with their own free stack, so chunk lookups can take a list from the
        /// pool instead of making a new one.
        /// </summary>
        public List<int>[] instanceLookupListsPool;
        public Stack<int> unusedInstanceLookupLists;

        public Frobbable boxFrobPrefab;
        public Transform boxFrobPoolXfm;
        public Frobbable[] boxFrobPool;
        public Dictionary<int, List<int>> boxFrobPoolChunkIndexLookup;
        /// <summary>
        /// Frobs map one instance to one slot (int), unlike audio, which maps an instance to a list
        /// of slots.
        /// </summary>
        public Dictionary<InstanceLookup, int> boxFrobPoolInstanceLookup;
        public Dictionary<int, InstanceLookup> boxFrobPoolReverseInstanceLookup;
        public Stack<int> boxFrobUnusedPoolInstances;

        /// <summary>
        /// Plain colliders keep only a per-chunk index and no instance lookup, so they are released
        /// by unloading their chunk, not by RemoveProp.
        /// </summary>
        public StreamedPropCollider boxColliderPrefab;
        public Transform boxColliderPoolXfm;
        public StreamedPropCollider[] boxColliderPool;
        public Dictionary<int, List<int>> boxColliderPoolChunkIndexLookup;
        public Stack<int> boxColliderUnusedPoolInstances;

        public Frobbable sphereFrobPrefab;
        public Transform sphereFrobPoolXfm;
        public Frobbable[] sphereFrobPool;
        public Dictionary<int, List<int>> sphereFrobPoolChunkIndexLookup;
        public Dictionary<InstanceLookup, int> sphereFrobPoolInstanceLookup;
        public Dictionary<int, InstanceLookup> sphereFrobPoolReverseInstanceLookup;
        public Stack<int> sphereFrobUnusedPoolInstances;

        public StreamedPropCollider sphereColliderPrefab;
        public Transform sphereColliderPoolXfm;
        public StreamedPropCollider[] sphereColliderPool;
        public Dictionary<int, List<int>> sphereColliderPoolChunkIndexLookup;
        public Stack<int> sphereColliderUnusedPoolInstances;

        public Frobbable capsuleFrobPrefab;
        public Transform capsuleFrobPoolXfm;
        public Frobbable[] capsuleFrobPool;
        public Dictionary<int, List<int>> capsuleFrobPoolChunkIndexLookup;
        public Dictionary<InstanceLookup, int> capsuleFrobPoolInstanceLookup;
        public Dictionary<int, InstanceLookup> capsuleFrobPoolReverseInstanceLookup;
        public Stack<int> capsuleFrobUnusedPoolInstances;

        public StreamedPropCollider capsuleColliderPrefab;
        public Transform capsuleColliderPoolXfm;
        public StreamedPropCollider[] capsuleColliderPool;
        public Dictionary<int, List<int>> capsuleColliderPoolChunkIndexLookup;
        public Stack<int> capsuleColliderUnusedPoolInstances;

        /// <summary>
        /// The chunks whose volumes are currently placed; LoadChunk and UnloadChunk change this
        /// set.
        /// </summary>
        public HashSet<int> loadedChunks;

        public Frobbable currentFrob;
        public StreamedPropCollider currentStreamedPropCollider;
        public Transform xfm;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(int boxStartSize, int sphereStartSize, int capsuleStartSize)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadChunk(in ChunkData chunkData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadChunk(in int chunkIndex)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveProp(in InstanceLookup lookup)
        {
        }

        /// <summary>
        /// PlaceBox takes a chunk and places a plain collider. PlaceBoxFrob also takes an instance
        /// lookup and spawn data, so RemoveProp can find and release that volume on its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceBox(int chunk, in StreamableData.ColliderData collisionData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceBoxFrob(in int chunkIndex, in InstanceLookup lookup, in SpawnData spawnData,
            in StreamableData.ColliderData collisionData, in StreamableData streamData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceSphere(int chunk, in StreamableData.ColliderData collisionData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceSphereFrob(in int chunkIndex, in InstanceLookup lookup, in SpawnData spawnData,
            in StreamableData.ColliderData collisionData, in StreamableData frobData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceCapsule(int chunk, in StreamableData.ColliderData collisionData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceCapsuleFrob(in int chunkIndex, in InstanceLookup lookup, in SpawnData spawnData,
            in StreamableData.ColliderData collisionData, in StreamableData frobData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandInstanceLookupListPool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandBoxColliderPool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandBoxFrobPool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandSphereColliderPool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandSphereFrobPool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandCapsuleColliderPool(int amountToAdd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExpandCapsuleFrobPool(int amountToAdd)
        {
        }
    }
}
