using System;

/// <summary>
/// Tells listeners a machine was erased, with the number of player-built machines still standing.
/// </summary>
public static class ObjectErasedEventController
{
    public static event Action<int> OnObjectErasedEvent;

    public static void RaiseErased()
    {
        OnObjectErasedEvent?.Invoke(ObjectPlacedEventController.PlacedMachineCount);
    }
}
