using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points at one machine: a slot (index) in the list of its type plus the instance id it held when
/// the ref was made, so a ref to an erased and reused slot no longer validates. Refs made from a
/// scene object (CommonMachineInfo.CreateGenericRef) carry that object instead.
/// </summary>
[Serializable]
public struct GenericMachineInstanceRef : IEquatable<GenericMachineInstanceRef>
{
    public MachineTypeEnum TypeEnum;
    public int index;
    public uint instanceId;
    public bool isValid;
    public GameObject refGameObj;
    [NonSerialized]
    public IMachineDefinition def;
    /// <summary>
    /// The port of the machine this ref links to, for refs held by a port's connection.
    /// </summary>
    public int portIndex;

    public GenericMachineInstanceRef(MachineTypeEnum typeEnum, int index, uint id)
    {
        TypeEnum = typeEnum;
        this.index = index;
        instanceId = id;
        isValid = true;
        refGameObj = null;
        def = typeEnum.GetDefinition();
        portIndex = 0;
    }

    public static readonly GenericMachineInstanceRef NULL = default;

    public IMachineList list => MachineManager.instance.GetMachineList(TypeEnum);

    public MachineTypeEnum typeIndex => TypeEnum;

    /// <summary>
    /// The gate-based machine this ref names; BaseMachine.none when it names none.
    /// </summary>
    public BaseMachine obj
    {
        get
        {
            if (MachineManager.instance != null)
            {
                foreach (var machine in MachineManager.instance.MyGateBasedMachines.GateBasedMachines)
                {
                    if (machine.machineRef.isValid && machine.machineRef.TypeEnum == TypeEnum && machine.machineRef.instanceId == instanceId)
                        return machine;
                }
            }
            return BaseMachine.none;
        }
    }

    public bool IsValid => IsValidInstance();

    /// <summary>
    /// A link to a live machine; dropping def breaks the link.
    /// </summary>
    public bool valid => def != null && IsValidInstance();

    public bool isBelt => TypeEnum == MachineTypeEnum.CONVEYOR || TypeEnum == MachineTypeEnum.CONVEYOR_LIFT;

    BuilderInfo builderInfo => GetIsValidIndex() ? myCommon.myBuilderInfo : null;

    /// <summary>
    /// The id of the machine's builder info, -1 without one.
    /// </summary>
    public int id => builderInfo != null ? builderInfo.id : -1;

    /// <summary>
    /// The machine's variant counted from 1; 0 for a machine built without a variant.
    /// </summary>
    public int instance => GetIsValidIndex() ? myCommon.variationIndex + 1 : 0;

    public bool IsReplaceable => builderInfo != null && builderInfo.CanBeReplaced();

    /// <summary>
    /// The id of the machine's replace group, -1 without one.
    /// </summary>
    public int replaceableGroupId => IsReplaceable ? builderInfo.replaceGroup.id : -1;

    public StreamedMachineInstance mrInstance => new StreamedMachineInstance(this);

    public StreamedMachineInstance streamingInstance => mrInstance;

    /// <summary>
    /// Every live machine in the machine manager's lists.
    /// </summary>
    public static IEnumerable<GenericMachineInstanceRef> AllDatabaseMachineRefs
    {
        get
        {
            foreach (var machineList in MachineManager.instance.machineLists)
            {
                if (machineList == null)
                    continue;
                for (int i = 0; i < machineList.NumAllocated; i++)
                    if (machineList.IsValidIndex(i))
                        yield return machineList.GetCommonInfo(i).myGenericRef;
            }
        }
    }

    /// <summary>
    /// The per-machine data carried over when a machine is replaced; the data types hold no
    /// fields of their own, so a fresh one is all there is to carry.
    /// </summary>
    public T ToInstanceData<T>() where T : new()
    {
        return new T();
    }

    public void ApplyInstanceData<T>(T data)
    {
    }

    public bool GetIsValidIndex()
    {
        var l = list;
        return isValid && l != null && l.IsValidIndex(index);
    }

    /// <summary>
    /// The slot is live and still holds the instance this ref was made for.
    /// </summary>
    public bool IsValidInstance()
    {
        return GetIsValidIndex() && list.GetCommonInfo(index).ID == instanceId;
    }

    /// <summary>
    /// Refs made from a scene object rather than a list slot.
    /// </summary>
    public bool GetIsPreRefactored()
    {
        return refGameObj != null;
    }

    public CommonMachineInfo myCommon => list.GetCommonInfo(index);

    // What the inventory screens use: the player's ref, and a machine's first and last inventory.
    public MachineTypeEnum typeEnum => TypeEnum;

    public object type => TypeEnum == MachineTypeEnum.Player ? null : list?.GetSourceDef();

    public static GenericMachineInstanceRef FromPlayer(Inventory playerInventory)
    {
        return new GenericMachineInstanceRef(MachineTypeEnum.Player, 0, 0);
    }

    public Inventory GetInventory()
    {
        return GetInputInv();
    }

    public Inventory GetInputInv()
    {
        return TypeEnum == MachineTypeEnum.Player ? GameState.playerInventory : myCommon.inventories[0];
    }

    public Inventory GetOutputInv()
    {
        return TypeEnum == MachineTypeEnum.Player ? GameState.playerInventory : myCommon.inventories[myCommon.inventories.Length - 1];
    }

    public bool Equals(GenericMachineInstanceRef other)
    {
        return TypeEnum == other.TypeEnum && index == other.index && instanceId == other.instanceId && refGameObj == other.refGameObj;
    }

    public override bool Equals(object obj)
    {
        return obj is GenericMachineInstanceRef other && Equals(other);
    }

    public static bool operator ==(GenericMachineInstanceRef a, GenericMachineInstanceRef b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(GenericMachineInstanceRef a, GenericMachineInstanceRef b)
    {
        return !a.Equals(b);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(TypeEnum, index, instanceId);
    }
}
