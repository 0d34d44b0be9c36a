using System;

// Three ints that serialize as plain fields; quest saves also use it to wrap one or two ids.
[Serializable]
public struct SerializableVector3Int
{
    public int x;
    public int y;
    public int z;

    public SerializableVector3Int(int x, int y = 0, int z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
