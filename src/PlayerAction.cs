/// <summary>
/// Player actions that make a sound depending on the surface (SoundType) involved.
/// </summary>
public enum PlayerAction
{
    Footstep,
    Land,
    Jump,
    PickaxeHit
}
