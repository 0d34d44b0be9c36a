// Where an unlock is in the player's research.
public enum UnlockStatus
{
    Locked,
    Researching,
    Unlocked,
}
