/*
 * Plays one belt's build animation as its own slice of a whole chain's build progress.
 * AdditionalBeltEffectSetup gives the belt its slice from its index, with the order flipped when
 * the chain builds backwards. SetupEffect clears every stage flag and stops all particle systems.
 * UpdateEffect takes the chain-wide progress, maps it into the slice, and starts each stage once
 * when local progress passes that stage's timing. Once local progress reaches 1, every system is
 * stopped and the light is switched off.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BeltBuildEffect : BuildEffect
{
	[Tooltip("Point Light that emits from the rising build effect plane")]
	public Light buildPlaneLight;

	[Tooltip("Color Gradient over lifetime of the Point Light that emits from the rising build effect plane")]
	public Gradient buildPlaneLightColor;

	[Tooltip("Range over lifetime of the Point Light that emits from the rising build effect plane")]
	public AnimationCurve buildPlaneLightRange;

	[Tooltip("Rising build effect plane's particle system")]
	[Space(10f)]
	public ParticleSystem buildPlanePS;
	public ParticleSystem fallingCubesPS;
	[Range(0f, 1f)]
	public float buildPlaneParticleKillSwitchTiming = 1f;
	[Range(0f, 1f)]
	public float cubeParticleKillSwitchTiming = 1f;

	[Tooltip("Spark burst effect that plays in stage 5")]
	public ParticleSystem buildCompletePS;

	[Tooltip("Timing of Spark burst effect that plays in stage 5")]
	[Range(0f, 1f)]
	public float buildCompleteTiming;

	[Tooltip("Drop and Smoke effect that plays in stage 6")]
	public ParticleSystem dropPS;

	[Tooltip("Timing of Drop and Smoke effect that plays in stage 6")]
	[Range(0f, 1f)]
	public float dropTiming;

	[Space(10f)]
	public float screenshakeStrength;

	[Range(0f, 1f)]
	public float screenshakeTiming;

	[Tooltip("Progress Curve for the effect. Linear line means play as normal, but tweak the curve to say prolong the ending of the effect")]
	[Space(10f)]
	public AnimationCurve progressCurve;

	[Tooltip("Time it takes for the rising build plane effect to go from bottom to top")]
	[Range(0f, 1f)]
	[Space(10f)]
	public float positionLerpDuration = 1f;

	public MaterialPropertyBlock propBlock;

	public bool startedCubeParticles;

	public bool killedCubeParticles;

	public bool turnedOffCubeParticles;

	public bool startedBuildPlaneParticles;

	public bool killedBuildPlaneParticles;

	public bool turnedOffBuildPlaneParticles;

	public bool playedComplete;

	public bool turnedOffCompleteParticles;

	public bool playedDrop;

	public bool triggeredScreenshake;

	public bool buildBackwards;

	public float startProgress;

	public float endProgress;

	public MachineInstanceRef<ConveyorInstance> instRef;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AdditionalBeltEffectSetup(List<Renderer> renderers, int numBelts, int beltIndex, bool buildBackwards, MachineInstanceRef<ConveyorInstance> instRef)
	{
		this.buildBackwards = buildBackwards;
		this.instRef = instRef;
		// With the chain built backwards, the order flips. With numBelts 4 and beltIndex 0, slot
		// becomes 3, so the first belt plays last.
		int slot = buildBackwards ? numBelts - 1 - beltIndex : beltIndex;
		// Each slice is 1/numBelts wide. For numBelts 4 and slot 2, the belt plays from 0.5 to
		// 0.75 of the chain's progress.
		startProgress = (float)slot / numBelts;
		endProgress = (float)(slot + 1) / numBelts;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DisableAllParticles()
	{
		// Systems left unassigned in the prefab are skipped, so any subset of the four may be
		// present.
		foreach (var ps in new[] { buildPlanePS, fallingCubesPS, buildCompletePS, dropPS })
			if (ps != null)
				ps.Stop();
		if (buildPlaneLight != null)
			buildPlaneLight.enabled = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetupEffect(List<Renderer> renderers, bool isErasing, BuilderInfo info)
	{
		base.SetupEffect(renderers, isErasing, info);
		// Clearing the flags lets a later setup of the same component replay every stage. Without
		// this, stages flagged by an earlier build would never fire again.
		startedCubeParticles = killedCubeParticles = turnedOffCubeParticles = false;
		startedBuildPlaneParticles = killedBuildPlaneParticles = turnedOffBuildPlaneParticles = false;
		playedComplete = turnedOffCompleteParticles = playedDrop = triggeredScreenshake = false;
		// Everything starts stopped; nothing plays until UpdateEffect sees local progress above
		// zero.
		DisableAllParticles();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateEffect(float uncurvedProgress, List<Renderer> renderers, BuilderInfo info)
	{
		base.UpdateEffect(uncurvedProgress, renderers, info);
		// This belt plays its own slice of the chain's progress; each stage starts once.
		float curved = progressCurve != null ? progressCurve.Evaluate(uncurvedProgress) : uncurvedProgress;
		// InverseLerp clamps to 0..1. With a slice of 0.25 to 0.5, a curved value of 0.375 gives p
		// = 0.5; anything below 0.25 gives 0 and anything above 0.5 gives 1.
		float p = Mathf.InverseLerp(startProgress, endProgress, curved);
		// The test is strictly greater than zero, so the belt stays idle until the chain's
		// progress enters its slice.
		if (!startedBuildPlaneParticles && p > 0f)
		{
			startedBuildPlaneParticles = startedCubeParticles = true;
			Play(buildPlanePS);
			Play(fallingCubesPS);
			if (buildPlaneLight != null)
				buildPlaneLight.enabled = true;
		}
		// With the default timing of 1, the plane stops only at the end of the slice; lower values
		// stop it earlier.
		if (!killedBuildPlaneParticles && p >= buildPlaneParticleKillSwitchTiming)
			killedBuildPlaneParticles = Stop(buildPlanePS);
		if (!killedCubeParticles && p >= cubeParticleKillSwitchTiming)
			killedCubeParticles = Stop(fallingCubesPS);
		// Play returns true even for a missing system, so the stage is flagged as done either way
		// and is not retried.
		if (!playedComplete && p >= buildCompleteTiming)
			playedComplete = Play(buildCompletePS);
		if (!playedDrop && p >= dropTiming)
			playedDrop = Play(dropPS);
		if (!triggeredScreenshake && p >= screenshakeTiming)
			triggeredScreenshake = true;
		// This branch has no flag of its own, so it runs again on every update after the slice
		// ends.
		if (p >= 1f)
		{
			turnedOffBuildPlaneParticles = turnedOffCubeParticles = turnedOffCompleteParticles = true;
			DisableAllParticles();
		}
	}

	// The prefab's particle systems; a stage without one only records that it ran.
	static bool Play(ParticleSystem ps)
	{
		if (ps != null)
			ps.Play();
		return true;
	}

	/// <summary>
	/// Like Play, this reports true even when the system is missing, so the caller's flag is set
	/// either way.
	/// </summary>
	static bool Stop(ParticleSystem ps)
	{
		if (ps != null)
			ps.Stop();
		return true;
	}
}
