global using Chest = StorageChestDefinition;

/// <summary>
/// The state of one game session; GameLogic.ResetGameState replaces it when a scene is loaded.
/// The statics are the local player's hand and inventory as the inventory screens see them.
/// </summary>
public class GameState
{
    // The stack picked up in an inventory screen, not yet put down.
    public static ResourceStack grabbedResource;

    public static bool isJoystickMode;
    public static bool isWithdrawingFromStorage;
    public static int shortcutIndex;

    public static Inventory playerInventory => Inventory.instance;

    // A new session starts with nothing in hand.
    public GameState()
    {
        grabbedResource = ResourceStack.NULL;
        isWithdrawingFromStorage = false;
    }

    public static System.Collections.Generic.List<ResourceStack> playerActiveSlots => playerInventory.resources;
    public static int playerNumActiveSlots => playerActiveSlots.Count;
    public static int playerTargetNumSlots => playerNumActiveSlots;

    public static bool IsHoldingResource()
    {
        return !grabbedResource.isNull;
    }

    public static ResourceInfo GetHeldResource()
    {
        return grabbedResource;
    }

    public static void OnInteractWithStorage(Chest chest)
    {
        isWithdrawingFromStorage = true;
    }

    public static string GetResourceNameDisplay(ResourceStack stack)
    {
        return stack.isNull ? "" : stack.type.displayName;
    }

    public static string GetResourceInfo(ResourceStack stack)
    {
        return stack.isNull ? "" : stack.type.description;
    }

    public static string GetResourceAmountInfo(ResourceStack stack, bool leadingSpace = false)
    {
        return stack.isNull ? "" : (leadingSpace ? " x" : "x") + stack.count;
    }
}
