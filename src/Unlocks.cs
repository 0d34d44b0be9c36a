// Player abilities unlocked by play (rather than by research).
public enum Unlocks
{
    ExtractMode
}
