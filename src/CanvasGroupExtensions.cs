using UnityEngine;

public static class CanvasGroupExtensions
{
    /// <summary>
    /// Shows and enables the group, or hides it and lets clicks through.
    /// </summary>
    public static void SetCGActive(this CanvasGroup group, bool active)
    {
        group.alpha = active ? 1f : 0f;
        group.interactable = active;
        group.blocksRaycasts = active;
    }

    /// <summary>
    /// The same for a component's own CanvasGroup.
    /// </summary>
    public static void SetCGActive(this Component component, bool active)
    {
        component.GetComponent<CanvasGroup>().SetCGActive(active);
    }
}
