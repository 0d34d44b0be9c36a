// This machine's client: it owns the local player.
public class LocalClient
{
    public static LocalClient instance { get; } = new LocalClient();

    public Owner myOwner = new Owner { playerInfos = { PlayerInfo.FindLocalPlayerInfo() } };
}
