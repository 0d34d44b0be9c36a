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
