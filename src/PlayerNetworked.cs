global using NetworkedPlayer = PlayerNetworked;

using Mirror;
using UnityEngine;

/// <summary>
/// A player in the session, the network object on a Player's GameObject. NetworkedPlayer is the
/// same component.
/// </summary>
public class PlayerNetworked : NetworkBehaviour
{
    public string username;
    public bool isHost;

    // Whether this peer controls the player.
    public bool IsMine => isLocalPlayer;

    /// <summary>
    /// The player with exactly this username, or null.
    /// </summary>
    public static PlayerNetworked FindByUsername(string username)
    {
        if (string.IsNullOrEmpty(username))
            return null;

        foreach (var player in FindObjectsOfType<PlayerNetworked>())
        {
            if (player.username == username)
                return player;
        }
        return null;
    }

    /// <summary>
    /// Moves the player to the closest respawn location, as respawning from the menu does; false
    /// when there is none.
    /// </summary>
    public bool TeleportToRespawnLocation()
    {
        var location = StartOfRoundState.Instance.GetClosestRespawnLocation(transform.position);
        if (location == null)
        {
            Debug.LogWarning("No respawn location to teleport to.");
            return false;
        }
        TeleportTo(location.transform.position);
        return true;
    }

    public void TeleportTo(Vector3 position)
    {
        transform.position = position;
    }
}
