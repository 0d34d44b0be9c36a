/*
 * PortVisuals subtype that pairs input, output and closed GpuiPrefabSettings with their group ids,
 * and adds a matrix and a PortStatus.
 */
using UnityEngine;

public class InserterPortVisuals : PortVisuals
{
	public GameObject closedState;

	public GpuiPrefabSettings inputGpui;

	public GpuiPrefabSettings outputGpui;

	public GpuiPrefabSettings closedGpui;

	public Matrix4x4 myMat;

	public int inputGroupId;

	public int outputGroupId;

	public int closedGroupId;

	public PortStatus _curStatus;
}
