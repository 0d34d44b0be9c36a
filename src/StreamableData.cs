using System;

// A streamed world object's data; scan targets belong to a scan group and count once placed on a point of interest.
[Serializable]
public class StreamableData
{
    public ScanTargetGroup group;
    public bool onPoI;

    public bool IsOnPoI()
    {
        return onPoI;
    }
}
