/*
 * Shows one core type's colour icon with its available count.
 */
using UnityEngine;

public class CoreInfoSquare : CoreNeedCard
{
    public void Set(ResearchCoreDefinition.CoreType type, int availableCores)
    {
        SetCoreColor(type);
        SetXAmount(type, availableCores);
    }
}
