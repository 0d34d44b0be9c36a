/*
 * Places pooled box frob objects over the props of loaded chunks, one per prop whose type has
 * frobbable data, and sizes each object's BoxCollider from the type's frob collider. PropManager
 * calls LoadChunk when a chunk comes into frob range and UnloadChunk when it leaves. Placement
 * pops a free slot, moves and shows the object, and records it in three maps. Unloading reads
 * those maps to hide the objects and return their slots. Init sets up only the box frob pool, its
 * maps and loadedChunks, and must run before any load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PropStreaming
{
    [Serializable]
    public class FrobManager
    {
        public List<int>[] instanceLookupListsPool;
        public Stack<int> unusedInstanceLookupLists;

        public Frobbable boxFrobPrefab;
        public Transform boxFrobPoolXfm;
        /// <summary>
        /// Slot-indexed box frob objects; a slot number is an index into this array.
        /// </summary>
        public Frobbable[] boxFrobPool;
        /// <summary>
        /// Chunk index to the box frob slots placed for it, cleared as a whole by UnloadChunk.
        /// </summary>
        public Dictionary<int, List<int>> boxFrobPoolChunkIndexLookup;
        /// <summary>
        /// One slot per prop lookup; placing the same lookup again overwrites the entry.
        /// </summary>
        public Dictionary<InstanceLookup, int> boxFrobPoolInstanceLookup;
        /// <summary>
        /// Slot back to its prop lookup, used by UnloadChunk to find and remove the entry in
        /// boxFrobPoolInstanceLookup.
        /// </summary>
        public Dictionary<int, InstanceLookup> boxFrobPoolReverseInstanceLookup;
        /// <summary>
        /// Free box frob slots, popped by PlaceBoxFrob and pushed back by UnloadChunk.
        /// </summary>
        public Stack<int> boxFrobUnusedPoolInstances;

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
        /// Chunk indexes passed to LoadChunk and not yet passed to UnloadChunk.
        /// </summary>
        public HashSet<int> loadedChunks;

        /// <summary>
        /// Set by PlaceBoxFrob to the object it just placed and not cleared on unload, so it can
        /// refer to a hidden object whose slot was returned.
        /// </summary>
        public Frobbable currentFrob;
        public StreamedPropCollider currentStreamedPropCollider;
        public Transform xfm;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(int boxStartSize, int sphereStartSize, int capsuleStartSize)
        {
            // The pool starts at length 0; the expansion at the end of Init gives it its first
            // boxStartSize objects.
            boxFrobPool = new Frobbable[0];
            boxFrobPoolChunkIndexLookup = new Dictionary<int, List<int>>();
            boxFrobPoolInstanceLookup = new Dictionary<InstanceLookup, int>();
            boxFrobPoolReverseInstanceLookup = new Dictionary<int, InstanceLookup>();
            boxFrobUnusedPoolInstances = new Stack<int>();
            loadedChunks = new HashSet<int>();
            ExpandBoxFrobPool(boxStartSize);
        }

        /// <summary>
        /// Places a box frob for each prop of the chunk whose type is frobbable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadChunk(in ChunkData chunkData)
        {
            loadedChunks.Add(chunkData.chunkIndex);
            foreach (var prefab in chunkData.prefabData)
            {
                // Types with no entry in PropManager's data, or whose frob collider lacks a
                // positive size on any axis, get no frobs.
                if (!PropManager.instance.GetFrobbableData(prefab.typeID, out var streamData))
                    continue;
                for (int i = 0; i < prefab.totalCount; i++)
                    PlaceBoxFrob(chunkData.chunkIndex, prefab.lookups[i], prefab.spawnData[i], streamData.frobCollider, streamData);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadChunk(in int chunkIndex)
        {
            loadedChunks.Remove(chunkIndex);
            // A chunk with no frobbable props has no entry here and only leaves loadedChunks.
            if (!boxFrobPoolChunkIndexLookup.Remove(chunkIndex, out var slots))
                return;
            foreach (int slot in slots)
            {
                // Objects are hidden, not destroyed, so a later load can reuse the slot.
                boxFrobPool[slot].gameObject.SetActive(false);
                // The reverse map is read before the next line removes its entry; swapping the two
                // would lose the slot's lookup and throw on the missing key.
                boxFrobPoolInstanceLookup.Remove(boxFrobPoolReverseInstanceLookup[slot]);
                boxFrobPoolReverseInstanceLookup.Remove(slot);
                boxFrobUnusedPoolInstances.Push(slot);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveProp(in InstanceLookup lookup)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceBox(int chunk, in StreamableData.ColliderData collisionData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceBoxFrob(in int chunkIndex, in InstanceLookup lookup, in SpawnData spawnData,
            in StreamableData.ColliderData collisionData, in StreamableData streamData)
        {
            // Pop throws on an empty Stack, so the pool first grows by its current size, or by 1
            // when empty: with 4 slots all in use, 4 more are asked for.
            if (boxFrobUnusedPoolInstances.Count == 0)
                ExpandBoxFrobPool(Mathf.Max(1, boxFrobPool.Length));
            int slot = boxFrobUnusedPoolInstances.Pop();
            currentFrob = boxFrobPool[slot];
            // Records which prop the reused object now stands for, replacing the lookup of its
            // previous owner.
            currentFrob.lookup = lookup;
            currentFrob.transform.position = spawnData.position;
            // The collider is fetched from the pooled object on each call, and its centre and size
            // are overwritten for the new prop's type.
            var box = currentFrob.GetComponent<BoxCollider>();
            box.center = collisionData.center;
            box.size = collisionData.size;
            currentFrob.gameObject.SetActive(true);
            // This map is keyed by the chunk index the caller passes, which is the same index
            // UnloadChunk later receives for that chunk.
            PropPool.AddSlot(boxFrobPoolChunkIndexLookup, chunkIndex, slot);
            boxFrobPoolInstanceLookup[lookup] = slot;
            boxFrobPoolReverseInstanceLookup[slot] = lookup;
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
            // PlaceBoxFrob pops from boxFrobUnusedPoolInstances right after calling this, so it
            // relies on this expansion leaving free slots on that stack.
            PropPool.Expand(ref boxFrobPool, boxFrobPrefab, boxFrobPoolXfm, boxFrobUnusedPoolInstances, amountToAdd);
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
