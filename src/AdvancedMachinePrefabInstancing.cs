using System.Collections.Generic;
using MachineMatrices;
using UnityEngine;

/// <summary>
/// One instanced part group on a machine object: the transforms its parts follow.
/// completeRenderingList collects every outline draw queued this frame.
/// </summary>
public class AdvancedMachinePrefabInstancing : MonoBehaviour
{
    public static List<PrefabInstancingManager.OutlineDrawInfo> completeRenderingList = new List<PrefabInstancingManager.OutlineDrawInfo>();

    public SerializableArray<Transform> allRefTransforms;
}
