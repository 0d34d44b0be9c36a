// What a terrain chunk holds that machines depend on (for water wheels and generators).
[System.Flags]
public enum ChunkElements
{
    None = 0,
    Ocean = 1,
    Terrain = 2,
    River = 4,
}
