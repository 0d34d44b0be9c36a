using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An effect played while a machine is built or erased; progress runs from 0 to 1.
/// </summary>
public class BuildEffect : MonoBehaviour
{
    public bool isErasing;
    public float progress;

    public virtual void DisableAllParticles()
    {
    }

    public virtual void SetupEffect(List<Renderer> renderers, bool isErasing, BuilderInfo info)
    {
        this.isErasing = isErasing;
        progress = 0f;
    }

    public virtual void UpdateEffect(float uncurvedProgress, List<Renderer> renderers, BuilderInfo info)
    {
        progress = uncurvedProgress;
    }
}
