using UnityEngine;

// A high-voltage cable: its two ends and the poles it runs over.
public struct HighVoltageCableInstance
{
    public int cableId;
    public Vector3 startPos;
    public Vector3 endPos;
    public int startPoleID;
    public int endPoleID;
    public int poleCount;
    public int maxPoleCount;
}
