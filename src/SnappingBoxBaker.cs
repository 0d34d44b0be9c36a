using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Triangle sets over a unit snap box (x and z from -0.5 to 0.5, y from 0 to 1, relative to its
/// bottom centre). Corner i lies at x = +0.5 if bit 0 is set, y = 1 if bit 1, z = +0.5 if bit 2;
/// halfRampVertexCollection adds, as 8 + (x bit) + 2 * (z bit), the points halfway up the four
/// vertical edges. Machines' baked box vertices use the same corner order.
/// </summary>
public static class SnappingBoxBaker
{
    // Listed first: the fields below are built from it.
    static readonly int[][] boxFaces =
    {
        new[] { 0, 2, 6, 4 }, // -x
        new[] { 1, 5, 7, 3 }, // +x
        new[] { 0, 4, 5, 1 }, // -y
        new[] { 2, 3, 7, 6 }, // +y
        new[] { 0, 1, 3, 2 }, // -z
        new[] { 4, 6, 7, 5 }, // +z
    };

    public static readonly Vector3[] halfRampVertexCollection = BuildRampVertices();

    /// <summary>
    /// The box's six faces, two triangles each: -x, +x, -y, +y, -z, +z.
    /// </summary>
    public static readonly int[] trianglesCollection = BoxTriangles(-1);

    static Vector3 Corner(int i)
    {
        return new Vector3((i & 1) != 0 ? 0.5f : -0.5f, (i & 2) != 0 ? 1f : 0f, (i & 4) != 0 ? 0.5f : -0.5f);
    }

    static Vector3[] BuildRampVertices()
    {
        var verts = new Vector3[12];
        for (int i = 0; i < 8; i++)
            verts[i] = Corner(i);
        for (int i = 0; i < 4; i++)
            verts[8 + i] = new Vector3((i & 1) != 0 ? 0.5f : -0.5f, 0.5f, (i & 2) != 0 ? 0.5f : -0.5f);
        return verts;
    }


    static int[] Quad(int a, int b, int c, int d)
    {
        return new[] { a, b, c, a, c, d };
    }

    static int[] BoxTriangles(int skipFace)
    {
        var tris = new List<int>();
        for (int f = 0; f < boxFaces.Length; f++)
            if (f != skipFace)
                tris.AddRange(Quad(boxFaces[f][0], boxFaces[f][1], boxFaces[f][2], boxFaces[f][3]));
        return tris.ToArray();
    }

    /// <summary>
    /// The sloped face of a ramp cut along edge.
    /// </summary>
    public static int[] TrianglesForRamp(SnapBoxEdge edge)
    {
        switch (edge)
        {
            // From the bottom front (+z) edge up to half height at the back.
            case SnapBoxEdge.MinYBackMinZ: return Quad(4, 5, 9, 8);
            // From the bottom back edge up to half height at the front.
            case SnapBoxEdge.MinYMinZBack: return Quad(0, 1, 11, 10);
            // From the bottom front edge up to full height at the back.
            case SnapBoxEdge.MinYMinZ: return Quad(4, 5, 3, 2);
            default: return new int[0];
        }
    }

    /// <summary>
    /// The underside of an inverted ramp: from the top front edge down to half height at the back.
    /// </summary>
    public static int[] TrianglesForInvertedRamp(SnapBoxEdge edge)
    {
        return edge == SnapBoxEdge.MaxYMaxZMinX ? Quad(6, 7, 9, 8) : new int[0];
    }

    /// <summary>
    /// The box faces left when the side a ramp opens is removed.
    /// </summary>
    public static int[] TrianglesForCollection(SnapBoxRemoveEdge removed)
    {
        return BoxTriangles(removed == SnapBoxRemoveEdge.Left ? 0 : 4);
    }
}
