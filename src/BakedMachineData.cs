/*
 * Holds a machine's baked rendering, light, particle, collider, audio, port, snap-box and face
 * data, and uses it at runtime. RenderOutline and UpdateWorldMatrices walk the same group-by-slot
 * layout: for each flagged group i and flagged slot j, the runtime matrix lives at
 * subGroupIndexer[i] + j. Each group either method touches is marked dirty in
 * PrefabInstancingManager.allSubTransformGroups. WriteToTransforms and GetFace read the baked
 * index list and the face array directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Unity.Mathematics;
using System.Runtime.CompilerServices;
using MachineMatrices;
using static PrefabInstancingManager;
using UnityEngine.UI;
using NaughtyAttributes;

public partial class BakedMachineData : ScriptableObject{
    [ReadOnly] public MachineMatrices.MatrixInstData[] matrices;
    [ReadOnly] public int[] dynamicIndices;
    /// <summary>
    /// Indices into matrices; WriteToTransforms pairs the n-th entry with the n-th transform in its
    /// forceUpdateXfms list.
    /// </summary>
    [ReadOnly] public int[] forceUpdateIndices;
    [ReadOnly] public Matrix4x4[] dynamicInitialValues;

    [ReadOnly] public Matrix4x4 rootMatrix;

    [ReadOnly] public bool hasLightData;
    [ReadOnly] public bool hasUnityLights;
    [ReadOnly] public bool hasDynamicLights;
    [ReadOnly] public BakedMachineLightData[] lightData;
    [ReadOnly] public bool allLightsStaticParams;

    [ReadOnly] public bool hasParticleData;
    [ReadOnly] public bool hasDynamicParticles;
    [ReadOnly] public bool hasColliderData;
    [ReadOnly] public bool hasPortData;
    public float maxParticleRange;
    [ReadOnly] public BakedMachineParticleData[] particleData;
    [ReadOnly] public BakedColliderData[] colliderData;
    [ReadOnly] public bool hasAudioData;
    [ReadOnly] public BakedAudioData[] audioData;
    [ReadOnly] public BakedPortData[] portData;
    /// <summary>
    /// Laid out with 32 entries per group, so group i, slot j is entry i * 32 + j.
    /// </summary>
    [Tooltip("Used for rendering outlines on the machine")] [ReadOnly] public List<MachineMatrices.OutlineRenderingInfo> outlineInfo;
    [ReadOnly] public BakedSnapBoxData snapBoxData;
    [ReadOnly] public BakedFaceData[] faceData;

    public Dictionary<int, int> _xfmIndices;
    public Dictionary<int, int> _lightIndices;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenderOutline(ref Matrix4x4[] runtimeMatrices, ref MachineMatrices.MachineMatrixData instMatData)
    {
        var outlineGroup = instMatData.outlined.markedGroupIndices;
        var outlineSubGroup = instMatData.outlined.usedSubGroupIndices;
        Transform tfRef = instMatData.instRef.refGameObj.transform;

        for (int i = 0; i < outlineGroup.Length; i++)
        {
            if (!outlineGroup[i])
                continue;
            PrefabInstancingManager.allSubTransformGroups[i].isDirty = true;
            for (int j = 0; j < outlineSubGroup[i].arr.Length; j++)
            {
                if (!outlineSubGroup[i].arr[j])
                    continue;
                int writeIndex = instMatData.subGroupIndexer[i] + j;
                Matrix4x4 rootMat = runtimeMatrices[writeIndex];
                // The stored matrix is taken into world space by the instance object's transform
                // before drawing; the array itself is not changed.
                rootMat = tfRef.localToWorldMatrix * rootMat;
                drawInfo.matrix = rootMat;
                // Example: group 2, slot 5 reads outline entry 2 * 32 + 5 = 69, so slot indices
                // must stay below 32.
                MachineMatrices.OutlineRenderingInfo curInfo = outlineInfo[i * 32 + j];
                int matsLen = curInfo.relativePartIndices.Length;
                for (int k = 0; k < matsLen; k++)
                {
                    // The same drawInfo is reused: its matrix is set once per slot, and its mesh
                    // and material once per part before each Add.
                    int indexAppend = curInfo.relativePartIndices[k];
                    drawInfo.mesh = curInfo.meshes[indexAppend];
                    drawInfo.highlightMaterialInstance = curInfo.materials[indexAppend];
                    AdvancedMachinePrefabInstancing.completeRenderingList.Add(drawInfo);
                }
            }
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateWorldMatrices(in MachineMatrices.MachineMatrixData writeData, ref Matrix4x4[] runtimeWorldMatrices) {
        for (int i = 0; i < writeData.isActivelyDirty.Length; i++) {
            if (!writeData.isActivelyDirty[i])
                continue;
            PrefabInstancingManager.allSubTransformGroups[i].isDirty = true;
            for (int j = 0; j < writeData.dirtyIndices[i].arr.Length; j++) {
                if (!writeData.dirtyIndices[i].arr[j])
                    continue;

                int runtimeIndex = writeData.subGroupIndexer[i] + j;
                // The i-th AdvancedMachinePrefabInstancing component on the object belongs to
                // group i, so the component order must match the group order.
                var allRefXfms = writeData.instRef.refGameObj.GetComponents<AdvancedMachinePrefabInstancing>()[i].allRefTransforms;
                var curTf = allRefXfms.arr[j];

                Matrix4x4 cur = runtimeWorldMatrices[runtimeIndex];

                // Only position (column 3) and rotation are written; any scale in the matrix is
                // not applied to the transform.
                curTf.SetPositionAndRotation(cur.GetColumn(3), cur.rotation);
            }
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteToTransforms(in Matrix4x4[] worldMatrices, in List<Transform> forceUpdateXfms) {
        // With a null list nothing is written. Otherwise the list must hold at least as many
        // transforms as forceUpdateIndices, in the same order.
        if(forceUpdateXfms != null)
        for (int fui = 0; fui < forceUpdateIndices.Length; fui++)
        {
            ref var ind = ref matrices[forceUpdateIndices[fui]];
            // The matrix entry's dynamicRead picks the world matrix, and its translation goes to
            // localPosition rather than position.
            forceUpdateXfms[fui].localPosition = worldMatrices[ind.dynamicRead].GetColumn(3);
        }
    }

    public bool GetFace(Vector3 normal, out BakedFaceData bestFace)
    {
        Vector3 normalizedNormal = normal.normalized;
        // Zero faces and more than two faces both throw, so the method returns true whenever it
        // returns.
        switch (faceData.Length)
        {
            case 0:
                throw new CommonReturnException("ErrorCode.MachineWasntInitialized: Tried to read face data from machine without data");
            case 1:
                // A single face is returned whatever normal was passed.
                bestFace = faceData[^1];
                return true;
            case 2:
                // The input is normalized but the stored face normal is used as is. With face 0's
                // normal at (0, 1, 0), input (1, 1, 0) gives a dot of about 0.707 > 0.5 and picks
                // face 0; input (1, 0, 0) gives 0 and picks face 1.
                float dot0 = Vector3.Dot(normalizedNormal, faceData[0].normal);
                if (dot0 > 0.5f)
                    bestFace = faceData[0];
                else
                    bestFace = faceData[1];
                return true;
            default:
                throw new CommonReturnException($"ErrorCode.NotAllowed: Faces of {faceData.Length} are not supported as running " +
                    $"{nameof(SnapVisual)} on this type of Item is not allowed. Faces with a count other than 1 or 2 are never supported for this use case.");
        }
    }
}
