// Stand-in for Voxeland5 (voxel terrain): the terrain's blocks kept in memory, one per whole
// coordinate in the object's local space; its collider stops raycasts at the first solid block.
using System.Collections.Generic;
using UnityEngine;

namespace Voxeland5
{
    public class Voxeland : MonoBehaviour
    {
        // Solid blocks only; a missing coordinate is empty (type 0).
        readonly Dictionary<Vector3Int, ushort> blocks = new Dictionary<Vector3Int, ushort>();
        // Bounds of the blocks ever set solid, per axis.
        readonly int[] lo = new int[3], hi = new int[3];

        public void Awake()
        {
            gameObject.AddComponent<VoxelandCollider>().voxeland = this;
        }

        public ushort GetBlock(Vector3Int coord)
        {
            return blocks.TryGetValue(coord, out ushort type) ? type : (ushort)0;
        }

        // Sets every block of the box from min to max (inclusive) to type; 0 empties them.
        public void SetBlocks(Vector3Int from, Vector3Int to, ushort type)
        {
            if (type != 0)
            {
                int[] f = { from.x, from.y, from.z }, t = { to.x, to.y, to.z };
                for (int i = 0; i < 3; i++)
                {
                    lo[i] = blocks.Count == 0 ? f[i] : Mathf.Min(lo[i], f[i]);
                    hi[i] = blocks.Count == 0 ? t[i] : Mathf.Max(hi[i], t[i]);
                }
            }
            for (int x = from.x; x <= to.x; x++)
                for (int y = from.y; y <= to.y; y++)
                    for (int z = from.z; z <= to.z; z++)
                    {
                        if (type == 0)
                            blocks.Remove(new Vector3Int(x, y, z));
                        else
                            blocks[new Vector3Int(x, y, z)] = type;
                    }
        }

        // Walks the ray block by block (in local space) until it enters a solid block, leaves the
        // blocks' bounds or passes maxDistance. A block the ray starts in is not hit.
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, Collider collider, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (blocks.Count == 0) return false;
            Vector3 o = transform.InverseTransformPoint(origin);
            Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
            var cell = new[] { Mathf.FloorToInt(o.x), Mathf.FloorToInt(o.y), Mathf.FloorToInt(o.z) };
            var step = new int[3];
            var next = new float[3];
            var delta = new float[3];
            for (int i = 0; i < 3; i++)
            {
                step[i] = d[i] > 0f ? 1 : -1;
                delta[i] = d[i] != 0f ? Mathf.Abs(1f / d[i]) : float.PositiveInfinity;
                next[i] = d[i] != 0f ? ((step[i] > 0 ? cell[i] + 1 : cell[i]) - o[i]) / d[i] : float.PositiveInfinity;
            }
            while (true)
            {
                int axis = next[0] < next[1] ? (next[0] < next[2] ? 0 : 2) : (next[1] < next[2] ? 1 : 2);
                float t = next[axis];
                if (t > maxDistance) return false;
                cell[axis] += step[axis];
                next[axis] += delta[axis];
                if ((step[axis] > 0 && cell[axis] > hi[axis]) || (step[axis] < 0 && cell[axis] < lo[axis])) return false;
                if (!blocks.ContainsKey(new Vector3Int(cell[0], cell[1], cell[2]))) continue;
                Vector3 n = Vector3.zero;
                n[axis] = -step[axis];
                hit.point = origin + direction * t;
                hit.normal = transform.TransformDirection(n).normalized;
                hit.distance = t;
                hit.collider = collider;
                return true;
            }
        }
    }

    // The terrain's mesh collider: raycasts test the Voxeland's blocks.
    public class VoxelandCollider : Collider
    {
        internal Voxeland voxeland;

        internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return voxeland != null && voxeland.Raycast(origin, direction, maxDistance, this, out hit);
        }
    }
}
