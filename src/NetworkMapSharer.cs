// Shares the map between host and clients.
public static class NetworkMapSharer
{
    public static bool isClient => MLib.isClient;
}
