public static class MachineTypeEnumExtensions
{
    public static MachineIdValue CastToMachineIdValue(this MachineTypeEnum type)
    {
        return (MachineIdValue)(int)type;
    }

    /// <summary>
    /// The definition of the list the machine manager holds for this type, or null when there is none
    /// (or no machine manager).
    /// </summary>
    public static IMachineDefinition GetDefinition(this MachineTypeEnum type)
    {
        var list = MachineManager.instance?.GetMachineList(type);
        return list == null ? null : list.GetSourceDef();
    }

    /// <summary>
    /// Whether the type's definition says its instances carry that kind of value; false for a type
    /// without a list.
    /// </summary>
    public static bool HasInstanceValue(this MachineTypeEnum type, MachineInstanceValueType valueType)
    {
        var def = type.GetDefinition();
        return def != null && (def.instanceValue.types & valueType) != 0;
    }
}
