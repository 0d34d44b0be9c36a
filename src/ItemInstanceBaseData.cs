using System;

// The per-instance data a machine keeps when it is replaced by another kind.
[Serializable]
public class ItemInstanceBaseData
{
}
