/// <summary>
/// The state of the world the local player is in. The player, its toolbar wheel and the cheat
/// flags are the scene's Player and its components.
/// </summary>
public class WorldState
{
    public enum WorldRule
    {
        Default
    }

    /// <summary>
    /// The world's view of the player's cheat flags (PlayerCheats).
    /// </summary>
    public class WorldCheats
    {
        public PlayerCheats cheats;

        public bool nocarryLimit
        {
            get { return cheats.disableEncumbrance; }
            set { cheats.disableEncumbrance = value; }
        }
    }

    static WorldState _instance;

    public static WorldState Instance
    {
        get
        {
            if (_instance == null)
                _instance = new WorldState();
            return _instance;
        }
    }

    public WorldRule currentWorldRule;
    public bool remainOnSpaceship;

    public PlayerNetworked localPlayerInstance
    {
        get
        {
            var player = Player.instance;
            return player != null ? player.networkedPlayer : null;
        }
    }

    public PlayerToolbar fullPlayerWheel
    {
        get
        {
            var player = Player.instance;
            return player != null ? player.toolbar : null;
        }
    }

    // Null when there is no player with cheats.
    public WorldCheats Cheats
    {
        get
        {
            var player = Player.instance;
            return player != null && player.cheats != null ? new WorldCheats { cheats = player.cheats } : null;
        }
    }
}
