using UnityEngine;

public static class TransformExtensions
{
    // The first transform below parent with the name; null when there is none.
    public static Transform FindChildRecursive(this Transform parent, string name)
    {
        foreach (var child in parent.GetComponentsInChildren<Transform>(true))
        {
            if (child != parent && child.name == name)
                return child;
        }
        return null;
    }
}
