/*
 * An asset type, a ScriptableObject with no fields or methods.
 */
using UnityEngine;

public class StringPatternsList : ScriptableObject
{
}
