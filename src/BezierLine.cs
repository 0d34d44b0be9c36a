using UnityEngine;

// A beam drawn as a Bezier curve: handles are local to the emitter, endPt is in world space.
public class BezierLine : MonoBehaviour
{
    public Vector3[] handles = new Vector3[2];

    public Vector3 endPt;
}
