/*
 * A singleton, created on first access, that reports whether this process owns the multiplayer
 * manager's network object.
 */
using Mirror;

public class MultiplayerController
{
    static MultiplayerController _instance;

    public static MultiplayerController Instance
    {
        get
        {
            if (_instance == null)
                _instance = new MultiplayerController();
            return _instance;
        }
    }

    // The server owns the multiplayer manager's network object.
    public bool IsMultiplayerManagerNetworkOwner()
    {
        // Mirror's NetworkServer.active is true while a server or host is running.
        return NetworkServer.active;
    }
}
