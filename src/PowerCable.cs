/*
 * Data-only component linking a wire transform and BezierCableMesh with endpoints and a dip rate.
 */
using UnityEngine;

public class PowerCable : MonoBehaviour
{
	public Transform wireMeshXfm;

	public BezierCableMesh cableMesh;

	public float dipRate;

	public Vector3 nodeA;

	public Vector3 nodeB;
}
