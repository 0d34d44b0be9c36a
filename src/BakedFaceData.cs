/*
 * Ray-casts against a machine's baked snap box, and for ramp variations against a ramp mesh as
 * well, and picks slice directions on a baked face. FaceCheckCast calls FaceCheckCastRamp, which
 * chooses meshes by variationIndex and uses FaceCheckCastNew for the plain box. On a hit,
 * FaceCheckCast turns the normal to the ray's horizontal heading. BakedFaceData picks a primary
 * and a fallback direction from where the aim point lies on the face, and GetDirectionVector maps
 * the chosen direction to one of its stored vectors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;
using static UnityEngine.EventSystems.EventTrigger;
using static UnityEngine.GraphicsBuffer;

[Serializable]
public partial struct BakedSnapBoxData
{
    /// <summary>
    /// Read with SnappingBoxBaker's box triangle lists; the ramp part of a cast uses the shared
    /// halfRampVertexCollection instead.
    /// </summary>
    public Vector3[] vertices;
    //The edge removed from a box if this is a ramp
    public SnapBoxEdge rampRemovedEdge;
    /// <summary>
    /// When this list is non-null, FaceCheckCastRamp ignores variationIndex and casts only against
    /// the full box.
    /// </summary>
    public List<SnapBoxEdge> rampRemovedEdges;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsRamp(int variationIndex)
    {
        // Variations 1 to 4 are ramps and 0 and 5 to 7 are not; any other index throws, as it does
        // in GetRampRemovedEdge.
        return variationIndex switch
        {
            0 => false,
            1 => true,
            2 => true,
            3 => true,
            4 => true,
            5 => false,
            6 => false,
            7 => false,
            _ => throw new CommonReturnException($"Non-supported verification index '{variationIndex}'")
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SnapBoxEdge GetRampRemovedEdge(int variationIndex)
    {
        // Variations 1 and 4 share the same removed edge, and the non-ramp variations return None.
        return variationIndex switch
        {
            0 => SnapBoxEdge.None,
            1 => SnapBoxEdge.MinYBackMinZ,
            2 => SnapBoxEdge.MinYMinZBack,
            3 => SnapBoxEdge.MinYMinZ,
            4 => SnapBoxEdge.MinYBackMinZ,
            5 => SnapBoxEdge.None,
            6 => SnapBoxEdge.None,
            7 => SnapBoxEdge.None,
            _ => throw new CommonReturnException($"Non-supported verification index '{variationIndex}'")
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetRampNormal(int variationIndex) {
        // Only ramp variations 1 to 4 have a normal, so 0 and 5 to 7 throw here even though IsRamp
        // accepts them. Each vector has no x part and a length of about 1; for example, 0.8² +
        // 0.6² = 1.
        return variationIndex switch {
            1 => new Vector3(0f, 0.8f, 0.6f),
            2 => new Vector3(0f, 0.923f, 0.385f),
            3 => new Vector3(0f, 0.707f, 0.707f),
            4 => new Vector3(0f, 0.8f, 0.6f),
            _ => throw new CommonReturnException($"Non-supported verification index '{variationIndex}'")
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FaceCheckCast(Vector3 boxBottomCenter, Vector3 rayOrigin, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir, int variationIndex)
    {
        // The hit position and normal come from FaceCheckCastRamp; only the normal is changed
        // afterwards.
        bool result = FaceCheckCastRamp(boxBottomCenter, rayOrigin, ray, out hitPos, out normalDir, variationIndex);
        if (result)
        {
            // Flattening the ray keeps only its horizontal heading, so pitch never tilts the
            // normal. Quaternion.Inverse(identity) is identity, so the rotation equals
            // LookRotation of the flat ray. Example: ray (1, -5, 0) flattens to (1, 0, 0), a
            // quarter turn about y, and a normal (0, 0.8, 0.6) becomes (0.6, 0.8, 0).
            ray.y = 0f;
            var rotationBetweenBeingPreGridAndRequestedDir =
                Quaternion.Inverse(Quaternion.identity) * Quaternion.LookRotation(ray);

            normalDir = rotationBetweenBeingPreGridAndRequestedDir * normalDir;
        }
        return result;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FaceCheckCastRamp(Vector3 boxBottomCenter, Vector3 rayOrigin, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir, int variationIndex)
    {
        // A non-null rampRemovedEdges list sends every variation to the full box cast before any
        // normalizing or index check, so an unknown index does not throw on this path.
        if(rampRemovedEdges != null) {
            return FaceCheckCastNew(boxBottomCenter, rayOrigin, ray, out hitPos, out normalDir);
        }

        // Normalized once here for all the mesh casts below.
        ray = ray.normalized;
        if (variationIndex == 0) {
            return FaceCheckCastNew(boxBottomCenter, rayOrigin, ray, out hitPos, out normalDir);
        }

        Vector3[] usingVertices;

        // Each ramp case tries the ramp triangles on the shared halfRampVertexCollection first.
        // This box's own vertices are tried only if the ramp reports no hit, so a ramp hit is
        // returned without testing the box.
        switch (variationIndex) {
        //Half height ramp
        case 1: {
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                // Cases 1 and 4 run identical casts with the same removed edge; they differ only
                // in the normal that GetRampNormal gives.
                var trianglesOutput = SnappingBoxBaker.TrianglesForRamp(SnapBoxEdge.MinYBackMinZ);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                var boxTriangles = SnappingBoxBaker.trianglesCollection;
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, vertices, boxTriangles, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        //Double sided half height ramp
        case 2: {
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                var trianglesOutput = SnappingBoxBaker.TrianglesForRamp(SnapBoxEdge.MinYMinZBack);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                var boxTriangles = SnappingBoxBaker.trianglesCollection;
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, vertices, boxTriangles, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        //Quarter height steep ramp
        case 3: {
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                var trianglesOutput = SnappingBoxBaker.TrianglesForRamp(SnapBoxEdge.MinYMinZ);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                var boxTriangles = SnappingBoxBaker.trianglesCollection;
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, vertices, boxTriangles, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        //Half height ramp - steeper than 45
        case 4: {
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                var trianglesOutput = SnappingBoxBaker.TrianglesForRamp(SnapBoxEdge.MinYBackMinZ);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                var boxTriangles = SnappingBoxBaker.trianglesCollection;
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, vertices, boxTriangles, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        //quarter height inverted ramp
        case 5: {
                // Inverted variations 5 to 7 all cast against the same inverted-ramp triangles and
                // differ only in the box triangles tried afterwards.
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                var trianglesOutput = SnappingBoxBaker.TrianglesForInvertedRamp(SnapBoxEdge.MaxYMaxZMinX);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                // The box fallback here uses the triangle set built for SnapBoxRemoveEdge.Left
                // rather than the full trianglesCollection.
                var boxTriangles = SnappingBoxBaker.TrianglesForCollection(SnapBoxRemoveEdge.Left);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, vertices, boxTriangles, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        //half height inverted ramp
        case 6: {
                // Case 6 has no box fallback, so a miss on the inverted ramp falls through to the
                // no-hit result.
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                var trianglesOutput = SnappingBoxBaker.TrianglesForInvertedRamp(SnapBoxEdge.MaxYMaxZMinX);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        //half height double sided inverted ramp
        case 7: {
                usingVertices = SnappingBoxBaker.halfRampVertexCollection;
                var trianglesOutput = SnappingBoxBaker.TrianglesForInvertedRamp(SnapBoxEdge.MaxYMaxZMinX);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, usingVertices, trianglesOutput, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                var boxTriangles = SnappingBoxBaker.TrianglesForCollection(SnapBoxRemoveEdge.InvertedBack);
                if (CoreGeom.RayMeshIntersection(rayOrigin, ray, vertices, boxTriangles, boxBottomCenter, out hitPos, out normalDir)) {
                    return true;
                };
                break;
            }
        default:
            {
                // Indices outside 1 to 7 throw; 0 was already handled above.
                throw new CommonReturnException(nameof(CommonCallableError.Requested_Option_Not_Valid) + ": " + variationIndex);
            }
        }


        // Reached only when every cast for the variation missed; the outputs are reset to default
        // so no values from a failed cast are returned.
        hitPos = default;
        normalDir = default;
        return false;
    }

    /// <summary>
    /// Casts the ray at the machine's full snap box.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FaceCheckCastNew(Vector3 boxBottomCenter, Vector3 rayOrigin, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir)
    {
        // The ray is normalized here as well, because the first branch of FaceCheckCastRamp passes
        // it through unnormalized.
        return CoreGeom.RayMeshIntersection(rayOrigin, ray.normalized, vertices, SnappingBoxBaker.trianglesCollection, boxBottomCenter, out hitPos, out normalDir);
    }
}
[Serializable]
public struct BakedFaceData
{
    public Vector3 bottomLeftPos;
    public Vector3 bottomRightPos;
    public Vector3 topLeftPos;
    public Vector3 topRightPos;
    /// <summary>
    /// Width and height of the face; GetHitSliceDirection takes half of each as the face centre.
    /// </summary>
    public float xSize;
    public float ySize;
    public Vector3 normal;
    public Vector3 leftDir;
    public Vector3 rightDir;
    public Vector3 upDir;
    public Vector3 downDir;
    public FaceAxis faceAxis;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetHitSliceDirection(Vector2 faceAimPos, float xSlice, float ySlice, out FacePlaneSliceDirection direction, out FacePlaneSliceDirection fallbackDirection)
    {
        // The aim point is compared with the face centre to find its quadrant. When x and y are
        // both below centre, a horizontal direction is chosen from xSlice. When x is above centre
        // and y below, a vertical direction is chosen from ySlice. When both are above, a
        // horizontal direction is chosen with the sense reversed. Everything else chooses a
        // vertical direction with the sense reversed. The fallback is always the other member of
        // the chosen pair.
        Vector2 faceCenter = new Vector2(xSize, ySize) * 0.5f;
        if (faceCenter.x > faceAimPos.x && faceCenter.y > faceAimPos.y)
        {
            // Example: a 2 by 2 face has its centre at (1, 1). An aim of (0.5, 0.4) with xSlice
            // 0.3 lands here and, since 0.5 > 0.3, gives Right with Left as the fallback.
            direction = faceAimPos.x > xSlice ? FacePlaneSliceDirection.Right : FacePlaneSliceDirection.Left;
            fallbackDirection = faceAimPos.x <= xSlice ? FacePlaneSliceDirection.Right : FacePlaneSliceDirection.Left;
        }
        else if (faceAimPos.x > faceCenter.x && faceCenter.y > faceAimPos.y)
        {
            direction = faceAimPos.y > ySlice ? FacePlaneSliceDirection.Up : FacePlaneSliceDirection.Down;
            fallbackDirection = faceAimPos.y <= ySlice ? FacePlaneSliceDirection.Up : FacePlaneSliceDirection.Down;
        }
        else if (faceAimPos.x > faceCenter.x && faceAimPos.y > faceCenter.y)
        {
            // Same test on x as the first branch, but with Right and Left swapped.
            direction = faceAimPos.x <= xSlice ? FacePlaneSliceDirection.Right : FacePlaneSliceDirection.Left;
            fallbackDirection = faceAimPos.x > xSlice ? FacePlaneSliceDirection.Right : FacePlaneSliceDirection.Left;
        }
        else
        {
            // Points exactly on either centre line fail all three strict tests above and end up
            // here.
            direction = faceAimPos.y >= ySlice ? FacePlaneSliceDirection.Down : FacePlaneSliceDirection.Up;
            fallbackDirection = faceAimPos.y < ySlice ? FacePlaneSliceDirection.Down : FacePlaneSliceDirection.Up;
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetDirectionVector(FacePlaneSliceDirection direction)
    {
        // Unknown enum values throw, and the message includes faceAxis to tell faces apart.
        return direction switch
        {
            FacePlaneSliceDirection.Right => rightDir,
            FacePlaneSliceDirection.Left => leftDir,
            FacePlaneSliceDirection.Up => upDir,
            FacePlaneSliceDirection.Down => downDir,
            _ => throw new CommonReturnException(nameof(CommonCallableError.Requested_Option_Not_Valid) + $": {faceAxis}, {direction}")
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetDirectionVector(FacePlaneSliceDirection direction, Quaternion rotation)
    {
        // The stored vector is turned by the given rotation, so the result is expressed in that
        // rotated frame.
        return rotation * GetDirectionVector(direction);
    }
}
