using UnityEngine;

/// <summary>
/// A scannable fabricator in the world; scanning it teaches what it makes.
/// </summary>
public class FabricatorTech : MonoBehaviour
{
    public UniqueIdScriptableObject craftable;

    public UniqueIdScriptableObject GetCraftable()
    {
        return craftable;
    }
}
