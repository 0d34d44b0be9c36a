using System;

// Another player's ghost belt chain, as received over the network.
[Serializable]
public class TempConveyorInfo
{
}
