public static class MachineTypeEnumExtensions
{
    public static MachineIdValue CastToMachineIdValue(this MachineTypeEnum type)
    {
        return (MachineIdValue)(int)type;
    }

    /// <summary>
    /// The definition of the list the machine manager holds for this type, or null when there is none.
    /// </summary>
    public static IMachineDefinition GetDefinition(this MachineTypeEnum type)
    {
        var list = MachineManager.instance.GetMachineList(type);
        return list == null ? null : list.GetSourceDef();
    }
}
