using UnityEngine;

// Ray tests against the voxel terrain.
public static class VoxelUtility
{
    // Casts a ray of the given range against the terrain's colliders. On a hit it gives the hit
    // point and surface normal and stores the point in lastHit.
    public static bool VoxelCast(Vector3 origin, Vector3 direction, int range, ref Vector3 lastHit, out Vector3 hitPos, out Vector3 normal)
    {
        if (Physics.Raycast(origin, direction, out RaycastHit hit, range))
        {
            hitPos = hit.point;
            normal = hit.normal;
            lastHit = hit.point;
            return true;
        }

        hitPos = Vector3.zero;
        normal = Vector3.zero;
        return false;
    }
}
