using System.Collections.Generic;

/// <summary>
/// A key item: a flag or value the story sets. keyItemScenes holds one scene path per world rule.
/// </summary>
public class KeyItemData : UniqueIdScriptableObject
{
    public int length;
    public List<string> keyItemScenes = new List<string>();


    /// <summary>
    /// The current value read as a number and tested for non-zero; a plain key item holds none.
    /// </summary>
    public virtual bool Int => false;
}
