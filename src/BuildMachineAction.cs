using System;

// A build sent over the network by a builder.
[Serializable]
public class BuildMachineAction
{
    public NetworkBuildInfo buildInfo;
}
