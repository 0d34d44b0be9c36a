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
}
