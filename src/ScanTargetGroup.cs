using UnityEngine;

// A group of scan targets that a quest can ask the player to scan.
public class ScanTargetGroup : ScriptableObject
{
}
