using System;

// A build request as it is sent between players: which builder handles it, and a copy of it.
[Serializable]
public abstract class NetworkBuildInfo
{
    public abstract BuilderInfo.BuilderType builderType { get; }

    public abstract NetworkBuildInfo Clone();
}
