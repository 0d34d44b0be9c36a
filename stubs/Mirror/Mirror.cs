// Stand-in for Mirror (networking): one local host, server and client both active on one connection; no sockets.
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static bool active { get; internal set; } = true;
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; } = true;

        // Leaves the connection: the client stops being active.
        public static void Disconnect()
        {
            active = false;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        // The host's one connection is the local player's, so every networked object belongs to it.
        public bool isLocalPlayer => NetworkClient.active;
    }

    public static class Utils
    {
        // The local host has a local player: it is never a headless (dedicated) server.
        public static bool IsHeadless()
        {
            return false;
        }
    }
}
