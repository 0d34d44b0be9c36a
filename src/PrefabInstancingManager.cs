using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws machine parts that are instanced from prefabs, group by group. drawInfo is the outline
/// draw being filled in before it is queued.
/// </summary>
public static class PrefabInstancingManager
{
    public static List<SubTransformGroup> allSubTransformGroups = new List<SubTransformGroup>();

    public static OutlineDrawInfo drawInfo;

    /// <summary>
    /// A group of instanced parts; dirty groups rebuild their buffers this frame.
    /// </summary>
    public class SubTransformGroup
    {
        public bool isDirty;
    }

    public struct OutlineDrawInfo
    {
        public Matrix4x4 matrix;
        public Mesh mesh;
        public Material highlightMaterialInstance;
    }
}
