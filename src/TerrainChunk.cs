// A chunk made by the terrain generator.
public class TerrainChunk : RfTerrainChunk
{
}
