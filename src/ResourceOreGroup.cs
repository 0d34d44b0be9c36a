using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of ore scannables that a bypass scan counts as one.
/// </summary>
public class ResourceOreGroup : ScriptableObject
{
    // The loaded groups.
    public static IEnumerable<ResourceOreGroup> All => FindObjectsOfType<ResourceOreGroup>();
}
