using System;

/// <summary>
/// The game's network session; the local host is the only one.
/// </summary>
public class NetworkManagerNetcode
{
    public static NetworkManagerNetcode MainInstance = new NetworkManagerNetcode();

    /// <summary>
    /// Raised with the connection id of a player who joined.
    /// </summary>
    public event Action<int> OnPlayerAdded;
}
