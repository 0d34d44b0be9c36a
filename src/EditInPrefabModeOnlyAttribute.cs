using System;

// Marks a field meant to be edited on the prefab only, not on its scene instances.
[AttributeUsage(AttributeTargets.Field)]
public class EditInPrefabModeOnlyAttribute : Attribute
{
}
