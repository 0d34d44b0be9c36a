using System;
using UnityEngine;

// A streamed world object's data; scan targets belong to a scan group and count once placed on a point of interest.
[Serializable]
public class StreamableData
{
    public ScanTargetGroup group;
    public bool onPoI;

    // The prefab type this data is for.
    public ushort typeID;
    // The interaction volume placed for each prop of the type (a box).
    public ColliderData frobCollider;
    public ScannableData scannableData;
    public PropStreaming.StreamableAudio.AudioSourceData[] audioSources;

    [Serializable]
    public struct ColliderData
    {
        public Vector3 center;
        public Vector3 size;
    }

    public bool IsOnPoI()
    {
        return onPoI;
    }
}
