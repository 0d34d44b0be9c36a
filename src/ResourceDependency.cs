// The chunk elements a power machine draws on.
[System.Serializable]
public struct ResourceDependency
{
    public ChunkElements _ocean;
    public ChunkElements _terrain;
    public ChunkElements _rio;
}
