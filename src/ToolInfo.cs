global using EquipmentInfo = EquippableResourceInfo;

/// <summary>
/// A hand tool the player equips.
/// </summary>
public abstract class ToolInfo : EquippableResourceInfo
{
}
