using UnityEngine;

/// <summary>
/// What the scanner learns from a scannable prop type: its name, its ore group and how long a scan
/// takes (seconds).
/// </summary>
public class ScannableData : ScriptableObject
{
    public string Name;
    public ResourceOreGroup oreGroup;
    public float scanTime;
}
