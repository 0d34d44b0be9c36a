/*
 * Passes the slot count and stack size straight to the Inventory constructor.
 */
using System;

[Serializable]
public class FuelInventoryWithStorage<T> : Inventory
{
    public FuelInventoryWithStorage(int numSlots, int maxStackSize) : base(numSlots, maxStackSize)
    {
    }
}
