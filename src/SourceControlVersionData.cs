using UnityEngine;

/// <summary>
/// The source-control changelist the build was made from.
/// </summary>
public class SourceControlVersionData : ScriptableObject
{
    public int changelistNumber;
}
