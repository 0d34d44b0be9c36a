using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global game state the machine lists read: the local player, the machine definitions by id,
/// the current selection and the fake (preview) instances.
/// </summary>
public static class GS
{
    public static Vector3 LocalPlayerPos;
    public static Vector3 LocalPlayerLook;
    public static bool IsIntegratedServer;

    /// <summary>
    /// Every machine definition, keyed by its resource id.
    /// </summary>
    public static Dictionary<int, IMachineDefinition> defDict = new Dictionary<int, IMachineDefinition>();

    /// <summary>
    /// The player this client controls, once it has woken up; null before.
    /// </summary>
    public static Player CurPlayerControl => Player._instance;

    public static GenericMachineInstanceRef CurLocalPlayerSelect;

    /// <summary>
    /// Refs of the fake instances shown as small previews; null when there are none.
    /// </summary>
    public static List<GenericMachineInstanceRef> specificInstances;

    public static bool IsHologram(MachineTypeEnum type, int index)
    {
        var list = MachineManager.instance.GetMachineList(type);
        return list != null && list.IsValidIndex(index) && list.GetCommonInfo(index).GetIsHologram();
    }

    /// <summary>
    /// True for a slot listed among the preview instances.
    /// </summary>
    public static bool IsPrevious(MachineTypeEnum type, int index)
    {
        if (specificInstances == null)
            return false;
        foreach (var instRef in specificInstances)
            if (instRef.TypeEnum == type && instRef.index == index)
                return true;
        return false;
    }
}
