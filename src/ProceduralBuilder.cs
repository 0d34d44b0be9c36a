using System;
using UnityEngine;

// Base of the placement tools (belt chains, lines, planes, ...). The builder system calls these
// hooks while the player places something; a builder overrides the ones it needs.
[Serializable]
public abstract class ProceduralBuilder
{
    public virtual int currentNumUnits => 1;

    public virtual bool allowSnapping => false;

    public virtual bool hasVariations => false;

    public virtual bool showSwapVariationsPrompts => false;

    public virtual void OnReset()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnUpdate()
    {
    }

    // Returns true when the press placed something.
    public virtual bool OnBuildPress()
    {
        return false;
    }

    public virtual void OnRotate()
    {
    }

    public virtual void OnSwapVariationPress()
    {
    }

    // Returns true when the cancel was used up by the builder (for example to drop a chain).
    public virtual bool OnCancel()
    {
        return false;
    }

    public virtual void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
    {
    }

    public virtual void CreateNewInstance(BuilderInfo newType)
    {
    }

    public virtual void CleanupInstance(ref StreamedHologramData oldHolo)
    {
    }

    public virtual void SetGridDimensions(Transform dimensionsBox)
    {
    }

    public virtual bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        return false;
    }

    public virtual BuildMachineAction GenerateNetworkData()
    {
        return null;
    }

    public virtual bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        return false;
    }
}
