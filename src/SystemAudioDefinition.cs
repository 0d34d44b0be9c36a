// System sounds (menus, inventory).
public enum SystemAudioDefinition
{
    InventoryFail
}
