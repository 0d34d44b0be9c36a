using UnityEngine;

// A production terminal kind, known by its name.
public class ProductionTerminalDefinition : ScriptableObject
{
    public string definitionName;
}
