using System.Collections.Generic;

/// <summary>
/// Assets the scene links for code that has no reference of its own, e.g. machine materials.
/// </summary>
public static class AssetLinkMono
{
    public static List<UnityEngine.Object> matList = new List<UnityEngine.Object>();
}
