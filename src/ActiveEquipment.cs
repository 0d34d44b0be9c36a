// The tool the local player holds right now; the equip code sets current.
public static class ActiveEquipment
{
    public static Equipment current;

    // The held tool when it is a T, else null.
    public static T GetEquipment<T>() where T : Equipment
    {
        return current != null ? current as T : null;
    }
}
