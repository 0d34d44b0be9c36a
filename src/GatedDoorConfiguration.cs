public class GatedDoorConfiguration : UniqueIdScriptableObject
{

    // What the gate takes to open: resourcesNeeded[i] in the amount amountsNeeded[i].
    public System.Collections.Generic.List<ResourceInfo> resourcesNeeded = new System.Collections.Generic.List<ResourceInfo>();
    public System.Collections.Generic.List<int> amountsNeeded = new System.Collections.Generic.List<int>();

    public int IndexForResource(ResourceInfo resource)
    {
        return resourcesNeeded.IndexOf(resource);
    }
}
