/*
 * Drives the build preview and build animation of a belt. The preview object is made once from
 * ConveyorBuilder's prefab and then reused. Only the child whose shape matches curShape is active,
 * and the transform and build-effect calls reach it through GetComponentInChildren, which finds
 * only active objects. Build sets up the effect, and BuildLoop advances it each tick until it
 * reaches 1, then hides the preview.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ConveyorHologramData : StreamedHologramData {
    public ConveyorDefinition conveyorDef;
    public ConveyorVisuals conveyorPrefab;
    public ConveyorInstance.BeltShape curShape;
    public int numBelts;
    public int beltIndex;
    public int beltIndexWithHeights;
    public bool buildBackwards;
    public int topYawRot;
    public int verticalHeight;
    public bool inputBottom;
    public bool showTopCap;

    /// <summary>
    /// Counts the belts from this one to the end of the chain: 5 belts at index 2 leave 3.
    /// </summary>
    public int SubchainLength => numBelts - beltIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void GetNewHologramPreview() {
        // The belt visuals show the child for the current shape only.
        if (conveyorPrefab == null)
            conveyorPrefab = Object.Instantiate(ConveyorBuilder.prefabReference);
        // Later calls reuse the preview and only switch which shape child is shown. The
        // includeInactive search is needed to reach children that an earlier call hid.
        conveyorPrefab.gameObject.SetActive(true);
        foreach (var visuals in conveyorPrefab.GetComponentsInChildren<BeltShapeVisuals>(true))
            visuals.gameObject.SetActive(visuals.beltShape == curShape);
        SyncHologramTransform();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SyncHologramTransform(bool smoothTransition = false, bool updateTransform = true) {
        // Needs a preview made by GetNewHologramPreview. Only the active shape child is synced,
        // because GetComponentInChildren without includeInactive skips inactive objects.
        if (updateTransform)
            conveyorPrefab.transform.SetPositionAndRotation(position, rotation);
        conveyorPrefab.GetComponentInChildren<BeltShapeVisuals>().SyncHologramTransform(updateTransform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AbandonHologramPreview(bool immediatelyRecycle = false) {
        base.AbandonHologramPreview(immediatelyRecycle);
        if (conveyorPrefab == null)
            return;
        foreach (var visuals in conveyorPrefab.GetComponentsInChildren<BeltShapeVisuals>(true))
            visuals.AbandonHologramPreview(immediatelyRecycle);
        // Immediate recycling destroys the object and clears the field, so the next
        // GetNewHologramPreview makes a new one. Otherwise the object is only hidden for reuse.
        if (immediatelyRecycle) {
            Object.Destroy(conveyorPrefab.gameObject);
            conveyorPrefab = null;
        }
        else
            conveyorPrefab.gameObject.SetActive(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupBuildEffect(bool isErasing, int numBelts, int beltIndex, int subchainLength, bool buildBackwards, MachineInstanceRef<ConveyorInstance> myInstRef) {
        // The build effect runs on the shape visuals, a slice of the chain's progress per belt.
        var visuals = conveyorPrefab.GetComponentInChildren<BeltShapeVisuals>();
        // Components left from an earlier build are reused, not added again. isErasing goes into
        // the property block as 1 or 0.
        var poolable = visuals.currentBuildEffect = visuals.GetComponent<PoolableBuildEffect>() ?? visuals.gameObject.AddComponent<PoolableBuildEffect>();
        var effect = visuals.GetComponent<BeltBuildEffect>() ?? visuals.gameObject.AddComponent<BeltBuildEffect>();
        poolable.effect = effect;
        poolable.propBlockData = new PoolableBuildEffect.BuildEffectPropBlockData { isErasing = isErasing ? 1f : 0f, subchainLength = subchainLength };
        visuals.hasBuildEffect = true;
        var renderers = new List<Renderer>(visuals.GetComponentsInChildren<Renderer>());
        effect.SetupEffect(renderers, isErasing, conveyorDef);
        effect.AdditionalBeltEffectSetup(renderers, numBelts, beltIndex, buildBackwards, myInstRef);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Build() {
        SetupBuildEffect(false, numBelts, beltIndex, SubchainLength, buildBackwards, default);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool BuildLoop(int startTick, int curTick) {
        // Progress over the build duration; at the end the effect stops and the preview goes.
        var visuals = conveyorPrefab.GetComponentInChildren<BeltShapeVisuals>();
        // A buildDuration of zero or less falls back to ANIM_DURATION, which also keeps the
        // division below from being by zero.
        float duration = conveyorDef.buildDuration > 0f ? conveyorDef.buildDuration : ANIM_DURATION;
        // Elapsed ticks times the tick length, over the duration: with a tick of 0.02 and a
        // duration of 1, 25 ticks give 0.5. The clamp holds progress at 1 once the time is up.
        progress = Mathf.Clamp01((curTick - startTick) * GameLimits.DeltaTime / duration);
        visuals.currentBuildEffect.propBlockData.progress = progress;
        var effect = visuals.currentBuildEffect.effect;
        effect.UpdateEffect(progress, new List<Renderer>(visuals.GetComponentsInChildren<Renderer>()), conveyorDef);
        if (progress < 1f)
            return true;
        effect.DisableAllParticles();
        visuals.hasBuildEffect = false;
        AbandonHologramPreview();
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetHologramVariation(int variationIndex) {
        base.SetHologramVariation(variationIndex);
        // Ramps have no variation of their own, so every variation other than hub and the two
        // vertical ones shows the straight belt.
        switch ((ConveyorBuilder.ConveyorVariation)variationIndex) {
            case ConveyorBuilder.ConveyorVariation.Hub:
                curShape = ConveyorInstance.BeltShape.Hub;
                break;
            case ConveyorBuilder.ConveyorVariation.Vertical_Belt_Up:
            case ConveyorBuilder.ConveyorVariation.Vertical_Belt_Down:
                curShape = ConveyorInstance.BeltShape.Vertical;
                break;
            default:
                curShape = ConveyorInstance.BeltShape.Straight;
                break;
        }
        if (conveyorPrefab != null)
            GetNewHologramPreview();
    }
}
