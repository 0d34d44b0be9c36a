// Shares the map between host and clients; this program is always the host.
public static class NetworkMapSharer
{
    public static bool isClient => false;
}
