// Stand-in for Steamworks.NET (store overlay): no friends, no sign-in; every friend reads as offline and playing nothing.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public bool IsValid()
        {
            return m_SteamID != 0;
        }
    }

    public enum EPersonaState
    {
        k_EPersonaStateOffline,
        k_EPersonaStateOnline,
    }

    public struct FriendGameInfo_t
    {
        public CSteamID m_steamIDLobby;
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
    }

    public static class SteamFriends
    {
        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
        {
            return EPersonaState.k_EPersonaStateOffline;
        }

        public static bool GetFriendGamePlayed(CSteamID steamIDFriend, out FriendGameInfo_t gameInfo)
        {
            gameInfo = default;
            return false;
        }

        // Nobody is signed in to receive it.
        public static bool InviteUserToGame(CSteamID steamIDFriend, string connectString)
        {
            return false;
        }
    }

    public static class SteamMatchmaking
    {
        // No store connection: the call never starts.
        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            return default;
        }
    }
}
