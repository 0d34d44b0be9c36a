using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one machine list per machine type, indexed by (int)MachineTypeEnum, and runs the
/// simulation tick on every list each frame, then raises the refresher's events. The scene holds
/// one; instance is the latest awake.
/// </summary>
public class MachineManager : MonoBehaviour
{
    public static MachineManager instance;

    public static MachineManager Instance => instance;

    // The gate-based machines (door machines), which the gate quest conditions look at.
    public GateBasedMachineList MyGateBasedMachines = new GateBasedMachineList();

    public class GateBasedMachineList
    {
        public List<BaseMachine> GateBasedMachines = new List<BaseMachine>();
    }

    public static event Action OnColliderListsRebuilt;
    public static event Action OnListsRebuilt;

    public IMachineList[] machineLists = new IMachineList[Enum.GetValues(typeof(MachineTypeEnum)).Length];

    /// <summary>
    /// Types whose map proximity lists are to be rebuilt.
    /// </summary>
    public HashSet<MachineTypeEnum> mapProximityRebuilds = new HashSet<MachineTypeEnum>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        foreach (var list in machineLists)
            list?.UpdateAll(true, false);
        MachineRefresher.RefreshAll(ref machineLists, Time.deltaTime);
    }

    public IMachineList GetMachineList(MachineTypeEnum type)
    {
        return machineLists[(int)type];
    }

    public void MarkMapProximityListForRebuild(MachineTypeEnum type)
    {
        mapProximityRebuilds.Add(type);
    }

    /// <summary>
    /// Writes every built machine of every type into saveState.
    /// </summary>
    public void SaveAll(SaveState saveState)
    {
        foreach (var list in machineLists)
            list?.SaveAll(saveState);
    }
}
