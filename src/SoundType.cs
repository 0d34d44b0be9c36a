/// <summary>
/// The sound a surface makes when walked on or hit.
/// </summary>
public enum SoundType
{
    Default,
    Metal,
    Rock,
    Dirt,
    Wood
}
