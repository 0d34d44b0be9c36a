using System;
using UnityEngine;

// Where an item on a belt is drawn.
[Serializable]
public struct ResVisualData
{
    public int resType;
    public Vector3 position;
    public Quaternion rotation;
}
