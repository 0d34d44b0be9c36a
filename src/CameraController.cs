using System;

public static class CameraController
{
    public static event Action onCameraMoved;
    public static event Action<bool> onMapWasClosed;

    /// <summary>
    /// Set while the map view is open.
    /// </summary>
    public static bool mapAndSargeViewable;

    public static bool IsMapAndSargeViewable()
    {
        return mapAndSargeViewable;
    }
}
