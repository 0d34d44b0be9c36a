using System;

// An inserter as the quest system sees it: what it moves from which machine to which.
[Serializable]
public struct InserterInstance
{
    [Serializable]
    public struct Source
    {
        public MachineTypeEnum currentType;
        public MachineTypeEnum targetType;
        public LogicUnit logic;
        public string data;
    }

    public int type;
    public Pair<int, int> techType;
    public Source source;
    public BuilderInfo model;

    // Given into the machine of type source.currentType; taken out of the one of type source.targetType.
    public ResourceInfo givingResource;
    public ResourceInfo takingResource;
    public int givingBuildingType;
    public int takingBuildingType;

    // The machines in front of and behind the inserter, and what it puts out.
    public Neighbour machineAhead;
    public Neighbour machineBehind;
    public ResourceInfo outputResource;

    public class Neighbour
    {
        public MachineData machineData = new MachineData();
    }

    public class MachineData
    {
        public string finalName;
        public MachineTypeEnum machineType;
    }

    // The quest conditions test grid entries against null; a stored instance is never null.
    public static bool operator ==(InserterInstance a, InserterInstance b) => a.Equals(b);
    public static bool operator !=(InserterInstance a, InserterInstance b) => !a.Equals(b);

    public bool IsGivingAtLeastType(ResourceInfo resource)
    {
        return givingResource == resource;
    }

    public bool IsTakingAtLeastType(ResourceInfo resource)
    {
        return takingResource == resource;
    }

    public int GetGivingBuildingType()
    {
        return givingBuildingType;
    }

    public int GetTakingBuildingType()
    {
        return takingBuildingType;
    }

    public MachineTypeEnum GetGivingMachineType()
    {
        return source.currentType;
    }

    public MachineTypeEnum GetTakingMachineType()
    {
        return source.targetType;
    }

    public MachineTypeEnum GetMachineTypeSource()
    {
        return source.currentType;
    }

    public MachineTypeEnum GetMachineTypeTarget()
    {
        return source.targetType;
    }

    public ResourceInfo GetGivingResourceInfo()
    {
        return givingResource;
    }

    public ResourceInfo GetTakingResourceInfo()
    {
        return takingResource;
    }
}
