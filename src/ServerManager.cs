using Mirror;

// Whether this game runs the server side of the session.
public static class ServerManager
{
    public static bool isServer => NetworkServer.active;
}
