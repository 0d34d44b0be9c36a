/*
 * Holds the visual state of one belt shape's object and serves it to the hologram renderer through
 * the IHologramRenderable getters. SetTransform remembers the last pose it wrote and skips the
 * transform write when it is asked for the same pose again. SyncHologramTransform adds the object
 * to hologramData's source list and computes the matrix that GetHologramTRSMatrix returns.
 * AbandonHologramPreview takes the object off that list and can deactivate it. The getters only
 * return cached values, so after a move SyncHologramTransform must run before the matrix is read
 * again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BeltShapeVisuals : MonoBehaviour, IHologramRenderable
{
	public ConveyorDefinition type;

	public ConveyorInstance.BeltShape beltShape;

	public PooledBuildEffectData buildEffectData;

	public HologramPreviewData hologramData;

	public List<GpuiPrefabSettings> gpuiSettings;

	public MaterialPropertyBlock buildEffectPropBlock;

	[NonSerialized]
	public ConveyorVisuals assignedVisuals;

	[Space(10f)]
	public bool useScrollBelt;

	[NonSerialized]
	public float cachedMaterialSpeed;

	[NonSerialized]
	public bool hasBuildEffect;

	[NonSerialized]
	public bool hasHologramPreview;

	[NonSerialized]
	public PoolableBuildEffect currentBuildEffect;

	[NonSerialized]
	public Vector3 currentHologramPosition;

	[NonSerialized]
	public Quaternion currentHologramRotation;

	[NonSerialized]
	public Matrix4x4 currentHologramTRSMatrix;

	[NonSerialized]
	public StreamedHologramData.MaterialType currentMaterialType;

	public PoolableBuildEffect.BuildEffectPropBlockData emptyPropBlockData;

	public Vector3 lastPosition;

	public Quaternion lastRotation;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMaterialSpeed(float speed)
	{
		// Only a scrolling belt moves its texture with the belt speed.
		if (!useScrollBelt || speed == cachedMaterialSpeed)
			return;
		cachedMaterialSpeed = speed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyBeltVisualSettings(BeltShapeVisuals other)
	{
		// These are reference assignments, so lists such as gpuiSettings end up shared with the
		// other object, not copied.
		type = other.type;
		buildEffectData = other.buildEffectData;
		hologramData = other.hologramData;
		gpuiSettings = other.gpuiSettings;
		useScrollBelt = other.useScrollBelt;
		emptyPropBlockData = other.emptyPropBlockData;
		// The speed goes through SetMaterialSpeed after useScrollBelt has been copied, so a
		// non-scrolling source leaves cachedMaterialSpeed unchanged here.
		SetMaterialSpeed(other.cachedMaterialSpeed);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Configure(Vector3 pos, Quaternion rot, float speed)
	{
		SetTransform(pos, rot);
		SetMaterialSpeed(speed);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetHologramTRSMatrix(out Matrix4x4 matrix)
	{
		matrix = currentHologramTRSMatrix;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetHologramMaterial(out StreamedHologramData.MaterialType material)
	{
		material = currentMaterialType;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetBuildEffectPropBlockData(out PoolableBuildEffect.BuildEffectPropBlockData data)
	{
		// When hasBuildEffect is false, the empty data is returned and currentBuildEffect is never
		// touched.
		data = hasBuildEffect ? currentBuildEffect.propBlockData : emptyPropBlockData;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AbandonHologramPreview(bool immediatelyRecycle = false)
	{
		// The object is removed only if it was registered. The flag is still cleared when
		// hologramData is null.
		if (hasHologramPreview && hologramData != null)
			hologramData.registeredSources.Remove(this);
		hasHologramPreview = false;
		if (immediatelyRecycle)
			gameObject.SetActive(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTransform(Vector3 position, Quaternion rotation)
	{
		// Unity's == on Vector3 and Quaternion is approximate, so changes smaller than its
		// tolerance do not move the transform.
		if (position == lastPosition && rotation == lastRotation)
			return;
		transform.SetPositionAndRotation(position, rotation);
		lastPosition = position;
		lastRotation = rotation;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SyncHologramTransform(bool updateTransform = true)
	{
		// Registered as a hologram source while it shows a preview.
		if (!hasHologramPreview && hologramData != null)
			(hologramData.registeredSources ??= new List<IHologramRenderable>()).Add(this);
		hasHologramPreview = true;
		// With updateTransform false, the pose captured earlier is kept, but the scale is still
		// read fresh from lossyScale.
		if (updateTransform)
		{
			currentHologramPosition = transform.position;
			currentHologramRotation = transform.rotation;
		}
		currentHologramTRSMatrix = Matrix4x4.TRS(currentHologramPosition, currentHologramRotation, transform.lossyScale);
	}
}
