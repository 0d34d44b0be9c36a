/*
 * Data-only component: snap target, local position and yaw, colliders, and a SnapLayer-picked
 * layer string.
 */
using UnityEngine;

public class SnapPoint : MonoBehaviour
{
	public Vector3 snapToLocalPos;

	public float snapToLocalYawRot;

	public MachineBasedLogisticsObject snapToTarget;

	public bool useSnapRotation;

	public Collider[] colliders;

	[SnapLayer]
	public string snapLayer;

	public bool isEnabled;
}
