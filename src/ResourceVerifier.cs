using System;

/// <summary>
/// Which of a machine's first two inventories hold a resource worth showing.
/// </summary>
[Serializable]
public struct ResourceVerifier
{
    public InventoryStatus invStatus;

    [Flags]
    public enum InventoryStatus
    {
        None = 0,
        First = 1,
        Second = 2
    }
}
