using System;

public static class InstanceDamageable
{
    /// <summary>
    /// Raised when a machine is destroyed by damage; true when it is erased.
    /// </summary>
    public static event Action<bool> onMachineDied;
}
