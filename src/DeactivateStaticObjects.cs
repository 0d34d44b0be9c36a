using UnityEngine;

/// <summary>
/// Marks a static scene object that a debug cheat can hide; it signs up with the player's
/// PlayerCheats under its category when it starts.
/// </summary>
public class DeactivateStaticObjects : MonoBehaviour
{
    public enum CheatSubscription
    {
        Facility,
        ProductionTerminal,
        Water
    }

    public CheatSubscription cheatSubscription;

    public void Start()
    {
        var player = Player.instance;
        if (player != null && player.cheats != null)
            player.cheats.SubscribeToCheat(cheatSubscription, this);
    }
}
