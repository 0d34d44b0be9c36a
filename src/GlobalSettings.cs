using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings and layout values the inventory screens share.
/// </summary>
public static class GlobalSettings
{
    public static ClickMode clickMode = ClickMode.OneClick;
    public static ControlScheme controlScheme = ControlScheme.MouseAndKeyboard;

    // Columns by rows of the player's grid (32 slots, the carry limit) and of a furnace's grid.
    public static Vector2Int playerInventoryRowDims = new Vector2Int(8, 4);
    public static Vector2Int furnaceInventoryRowDims = new Vector2Int(4, 1);

    // Screen positions of the top-row slots and of the slots below, for the right stick.
    public static Vector2[] playerInventorySlotTops = { new Vector2(0f, 300f), new Vector2(100f, 300f), new Vector2(200f, 300f), new Vector2(300f, 300f), new Vector2(400f, 300f), new Vector2(500f, 300f), new Vector2(600f, 300f), new Vector2(700f, 300f) };
    public static Vector2[] playerInventorySlotBottoms = { new Vector2(0f, 0f), new Vector2(100f, 0f), new Vector2(200f, 0f), new Vector2(300f, 0f), new Vector2(400f, 0f), new Vector2(500f, 0f), new Vector2(600f, 0f), new Vector2(700f, 0f) };

    // What a new player's inventory page starts with: empty slots.
    public static List<ResourceStack> startingPlayerInventory = new List<ResourceStack>(new ResourceStack[12]);

    public static int maximumStorageMenuSlots = 64;
}
