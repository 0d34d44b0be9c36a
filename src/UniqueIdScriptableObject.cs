using UnityEngine;

/// <summary>
/// Base of the game's data assets: a ScriptableObject with a stable numeric id. The asset's
/// name is the Object name.
/// </summary>
public class UniqueIdScriptableObject : ScriptableObject
{
    public int uniqueID;

    // Some callers spell the id uniqueId; it is the same value.
    public int uniqueId => uniqueID;
    public int id => uniqueID;

    public int GetId()
    {
        return uniqueID;
    }
}
