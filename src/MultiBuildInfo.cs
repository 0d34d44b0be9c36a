using System;

// A build request that places several units at once (a belt chain, for example).
[Serializable]
public abstract class MultiBuildInfo : NetworkBuildInfo
{
    public abstract int GetQuantityToBuild();
}
