using UnityEngine;

public static class CoreGeom
{
    /// <summary>
    /// Casts a ray at a triangle mesh whose vertices are relative to center; hit is the nearest
    /// hit point and normal that triangle's normal, turned to face the ray's origin.
    /// </summary>
    public static bool RayMeshIntersection(Vector3 origin, Vector3 dir, Vector3[] verts, int[] tris, Vector3 center, out Vector3 hit, out Vector3 normal)
    {
        hit = default;
        normal = default;
        if (verts == null || tris == null)
            return false;

        float best = float.MaxValue;
        for (int i = 0; i + 2 < tris.Length; i += 3)
        {
            Vector3 a = verts[tris[i]] + center, b = verts[tris[i + 1]] + center, c = verts[tris[i + 2]] + center;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(dir, e2);
            float det = Vector3.Dot(e1, p);
            if (Mathf.Abs(det) < 1e-7f)
                continue;
            float inv = 1f / det;
            Vector3 s = origin - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f)
                continue;
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(dir, q) * inv;
            if (v < 0f || u + v > 1f)
                continue;
            float t = Vector3.Dot(e2, q) * inv;
            if (t < 0f || t >= best)
                continue;
            best = t;
            hit = origin + dir * t;
            normal = Vector3.Cross(e1, e2).normalized;
            if (Vector3.Dot(normal, dir) > 0f)
                normal = -normal;
        }
        return best < float.MaxValue;
    }
}
