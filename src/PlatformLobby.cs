using Steamworks;

// A game session on the store platform that players can join.
public class PlatformLobby
{
    public CSteamID id;

    public PlatformLobby(CSteamID id)
    {
        this.id = id;
    }
}
