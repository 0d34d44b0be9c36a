using Steamworks;

// A friend on the store platform; online and lobby are read from the platform.
public class TechFriend
{
    public CSteamID id;

    public string name;

    public bool online;

    // The session the friend is playing in; null when none.
    public PlatformLobby lobby;
}
