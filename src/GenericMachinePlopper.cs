using System;

/// <summary>
/// Places machines; hands out instance ids and tells listeners a machine was built.
/// </summary>
public static class GenericMachinePlopper
{
    public static event Action<bool> postBuildMachine;

    static uint lastInstanceId;

    /// <summary>
    /// Ids start at 1; 0 marks a slot that never held a machine.
    /// </summary>
    public static uint GetNextIDForInstance()
    {
        return ++lastInstanceId;
    }

    public static void RaisePostBuild()
    {
        postBuildMachine?.Invoke(false);
    }
}
