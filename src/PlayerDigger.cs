using UnityEngine;

public class PlayerDigger : MonoBehaviour
{
    // Where the shovel last hit the ground: the point, the triangle hit and its material.
    public struct ShovelHit
    {
        public Vector3 point;
        public Triangle triangle;
        public VoxelMaterial material;
    }

    public struct Triangle
    {
        public Vector3 a, b, c;

        static Transform plane;

        // A transform lying in the triangle's plane (its up is the normal), for particle collision.
        public Transform BuildPlane()
        {
            if (plane == null)
                plane = new GameObject("ShovelHitPlane").transform;
            plane.position = (a + b + c) / 3f;
            plane.rotation = Quaternion.LookRotation(b - a, Vector3.Cross(b - a, c - a));
            return plane;
        }
    }

    public ShovelHit shovelHit;

    // As the shovel swings: where the view ray meets the voxel terrain within the shovel's range,
    // the face hit and the voxel behind it. Nothing is recorded when it meets none.
    public void TraceShovelHit(Shovel shovel)
    {
        var hit = LookDetector.Hit;
        if (hit.collider == null || hit.distance > shovel.maxRange || !hit.collider.TryGetComponent(out TerrainMap map))
            return;

        var voxel = Vector3Int.FloorToInt(hit.point - hit.normal * 0.5f);
        // Two edges of the face with u x v along the normal; the triangle is half the face.
        var u = new Vector3(hit.normal.z, hit.normal.x, hit.normal.y);
        var v = Vector3.Cross(hit.normal, u);
        var corner = voxel + (Vector3.one + hit.normal - u - v) * 0.5f;
        shovelHit = new ShovelHit
        {
            point = hit.point,
            triangle = new Triangle { a = corner, b = corner + u, c = corner + v },
            material = VoxelMaterialManager.GetFullInfoByCoord(voxel, map).material
        };
    }
}
