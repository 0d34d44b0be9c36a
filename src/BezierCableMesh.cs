/*
 * Data-only component holding tube settings (radius, segment and face counts), two endpoints with
 * their handles, the built mesh with its vertex and triangle counts, and collider references; it
 * has no logic of its own.
 */
using UnityEngine;

public class BezierCableMesh : MonoBehaviour
{
	[SerializeField]
	public MeshFilter meshFilter;

	[SerializeField]
	public float wireRadius;

	[SerializeField]
	public int numBezierSegments;

	[SerializeField]
	public int numberFacesAround;

	public MeshRenderer renderer;

	public CapsuleCollider[] colliders;

	public GenericMachineInstanceRefComponent[] colMachineRefs;

	public Vector3 nodeA;

	public Vector3 nodeB;

	public Vector3 nodeAHandle;

	public Vector3 nodeBHandle;

	public Mesh mesh;

	public int numVerts;

	public int numTris;
}
