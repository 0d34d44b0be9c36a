/*
 * Serializable snap point record with integer position and yaw, a box, an offset matrix and an
 * enum layer; nothing here converts the three layer strings to SnapLayers.
 */
using System;
using UnityEngine;

[Serializable]
public class SnapPointData
{
	public const string LAYER_FLOOR = "Floor";

	public const string LAYER_STAIRS = "Stairs";

	public const string LAYER_STAIR_TO_FLOOR = "Stair to Floor";

	public Vector3Int snapToLocalPos;

	public Vector3 boxCenter;

	public Vector3 boxSize;

	public int snapToLocalYawRot;

	public int index;

	public Matrix4x4 offset;

	public SnapPointData.SnapLayers snapLayer;

	public enum SnapLayers
	{
		Floor,
		Stairs,
		StairsToFloors
	}
}
