using System;

// The logic setting of a machine (an inserter): TYPES means its data names a resource type to move.
[Serializable]
public struct LogicUnit
{
    public enum Type
    {
        None,
        TYPES,
    }

    public Type type;
}
