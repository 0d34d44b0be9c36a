using System.Collections.Generic;

namespace PropStreaming
{
    /// <summary>
    /// Places the colliders of machines; each tracker lists the installers still adding components.
    /// </summary>
    public class MachineColliderManager
    {
        public class ColliderTracker
        {
            public List<DeferredColliderComponentInstaller> deferredInstallList = new List<DeferredColliderComponentInstaller>();
        }
    }
}
