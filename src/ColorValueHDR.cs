using System;
using UnityEngine;

// A colour with an HDR intensity, as the highlight shader takes it.
[Serializable]
public struct ColorValueHDR
{
    public Color color;

    public float intensity;

    public ColorValueHDR(Color color, float intensity)
    {
        this.color = color;
        this.intensity = intensity;
    }
}
