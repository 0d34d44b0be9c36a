using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Belt variant of the build effect. The per-effect flags below let each particle system start,
/// stop and switch off once per playback instead of every frame.
/// </summary>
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
	/// <summary>
	/// Normalized point in the effect's progress (0 to 1) at which the rising plane particles stop
	/// emitting. At 1 they run to the very end.
	/// </summary>
	[Range(0f, 1f)]
	public float buildPlaneParticleKillSwitchTiming = 1f;
	/// <summary>
	/// Same 0 to 1 progress fraction, but for the falling cubes particles.
	/// </summary>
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

	/// <summary>
	/// Maps raw progress onto effect progress. An identity curve leaves timing as is, and
	/// flattening its tail slows the end of the effect.
	/// </summary>
	[Tooltip("Progress Curve for the effect. Linear line means play as normal, but tweak the curve to say prolong the ending of the effect")]
	[Space(10f)]
	public AnimationCurve progressCurve;

	/// <summary>
	/// Stored as a 0 to 1 share of the effect's progress, not as seconds.
	/// </summary>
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

	/// <summary>
	/// When true, the belts in a chain build from the far end back to the start.
	/// </summary>
	public bool buildBackwards;

	/// <summary>
	/// startProgress and endProgress hold this belt's slice of the shared progress, so the belts in
	/// a chain can build one after another.
	/// </summary>
	public float startProgress;

	public float endProgress;

	public MachineInstanceRef<ConveyorInstance> instRef;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AdditionalBeltEffectSetup(List<Renderer> renderers, int numBelts, int beltIndex, bool buildBackwards, MachineInstanceRef<ConveyorInstance> instRef)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DisableAllParticles()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetupEffect(List<Renderer> renderers, bool isErasing, BuilderInfo info)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateEffect(float uncurvedProgress, List<Renderer> renderers, BuilderInfo info)
	{
	}
}
