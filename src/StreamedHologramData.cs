using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hologram drawn for a machine slot: the build preview or the dissolve played on erase. The
/// erase animation runs progress from 0 to 1 over ANIM_DURATION seconds, once per frame.
/// </summary>
public class StreamedHologramData
{
    public enum MaterialType
    {
        Default,
        Invalid,
        Deconstruct,
        OutOfInventory
    }

    public const float ANIM_DURATION = 1f;

    public MachineGpuiUpdateType hologramGpuiState;
    public Material material;
    public Vector2 size;
    public Quaternion rotation;
    /// <summary>
    /// Where the preview stands, with rotation.
    /// </summary>
    public Vector3 position;
    public int visualsIndex;
    public float minUv;
    public float progress;
    public bool isAnimating;
    public List<DataForGPUI> gpuiLayers;
    public int lastSampledFrame = -1;
    public int variationIndex;

    public void Initialize(Material mat)
    {
        material = mat;
        progress = 0f;
        isAnimating = false;
    }

    /// <summary>
    /// Starts the animation over a footprint of size, drawn from the given GPUI layers; minUv is
    /// where the dissolve pattern starts.
    /// </summary>
    public void UpdateMatPropBlockForHologram(Vector2 size, Quaternion rotation, int visualsIndex, ref List<DataForGPUI> gpuiLayers, float minUv)
    {
        this.size = size;
        this.rotation = rotation;
        this.visualsIndex = visualsIndex;
        this.gpuiLayers = gpuiLayers;
        this.minUv = minUv;
        progress = 0f;
        isAnimating = true;
    }

    /// <summary>
    /// False once the animation is over; repeatSample is true when this frame was already sampled.
    /// </summary>
    public bool UpdateFrameFlags(out bool repeatSample)
    {
        repeatSample = false;
        if (!isAnimating)
            return false;
        repeatSample = lastSampledFrame == Time.frameCount;
        lastSampledFrame = Time.frameCount;
        return true;
    }

    public bool UpdateAnimDataUnified(float dt)
    {
        progress += dt / ANIM_DURATION;
        if (progress >= 1f)
        {
            progress = 1f;
            isAnimating = false;
        }
        return isAnimating;
    }

    public virtual void GetNewHologramPreview()
    {
    }

    public virtual void SyncHologramTransform(bool smoothTransition = false, bool updateTransform = true)
    {
    }

    public virtual void AbandonHologramPreview(bool immediatelyRecycle = false)
    {
        isAnimating = false;
    }

    public virtual void Build()
    {
    }

    /// <summary>
    /// One step of the build effect; true while it has more to do.
    /// </summary>
    public virtual bool BuildLoop(int startTick, int curTick)
    {
        return false;
    }

    public virtual void SetHologramVariation(int variationIndex)
    {
        this.variationIndex = variationIndex;
    }
}
