// The tool the local player holds right now: the one in the local player's equipment.
public static class ActiveEquipment
{
    public static Equipment current => Player.instance != null && Player.instance.equipment != null ? Player.instance.equipment.current : null;

    // The held tool when it is a T, else null.
    public static T GetEquipment<T>() where T : Equipment
    {
        return current != null ? current as T : null;
    }
}
