using System;
using System.Collections.Generic;

/// <summary>
/// Holds one machine list per machine type, indexed by (int)MachineTypeEnum.
/// </summary>
public class MachineManager
{
    public static MachineManager instance = new MachineManager();

    public static event Action OnColliderListsRebuilt;
    public static event Action OnListsRebuilt;

    public IMachineList[] machineLists = new IMachineList[Enum.GetValues(typeof(MachineTypeEnum)).Length];

    /// <summary>
    /// Types whose map proximity lists are to be rebuilt.
    /// </summary>
    public HashSet<MachineTypeEnum> mapProximityRebuilds = new HashSet<MachineTypeEnum>();

    public IMachineList GetMachineList(MachineTypeEnum type)
    {
        return machineLists[(int)type];
    }

    public void MarkMapProximityListForRebuild(MachineTypeEnum type)
    {
        mapProximityRebuilds.Add(type);
    }
}
