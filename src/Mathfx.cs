using UnityEngine;

// Geometry helpers.
public static class Mathfx
{
    // Intersects a ray with the plane dot(plane.xyz, p) == plane.w. With forwardOnly, a plane
    // behind the origin does not count.
    public static bool RayPlaneIntersection(Vector3 origin, Vector3 direction, Vector4 plane, out float distance, out Vector3 point, bool forwardOnly)
    {
        var normal = new Vector3(plane.x, plane.y, plane.z);
        var denominator = Vector3.Dot(normal, direction);
        distance = 0f;
        point = origin;

        if (Mathf.Abs(denominator) < 1e-6f)
            return false;

        distance = (plane.w - Vector3.Dot(normal, origin)) / denominator;

        if (forwardOnly && distance < 0f)
            return false;

        point = origin + direction * distance;
        return true;
    }
}
