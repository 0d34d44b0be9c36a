using UnityEngine;

// A cutscene asset a quest can play at its start or end.
public class Cutscene : ScriptableObject
{
}
