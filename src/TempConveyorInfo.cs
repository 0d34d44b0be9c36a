using System;

// Another player's ghost belt chain, as received over the network.
[Serializable]
public class TempConveyorInfo
{
    public string netId;
    public ConveyorBuilder.TempBeltData[] beltData;
    public int numBelts;
    public bool isValidBuild;
    public bool hasInventory;
}
