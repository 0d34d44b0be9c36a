using UnityEngine;

/// <summary>
/// The build overlay (machine icons and billboards over the world), on or off.
/// </summary>
public class OverlayModeManager : MonoBehaviour
{
    public bool overlayActive;

    public void Init()
    {
        overlayActive = false;
    }
}
