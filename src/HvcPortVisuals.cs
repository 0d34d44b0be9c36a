/*
 * PortVisuals subtype storing one GpuiPrefabSettings, its group id and an HVCPortStatus.
 */
using UnityEngine;

public class HvcPortVisuals : PortVisuals
{
	public GpuiPrefabSettings gpui;

	public int groupId;

	public HVCPortStatus _curStatus;
}
