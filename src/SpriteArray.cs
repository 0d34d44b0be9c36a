/*
 * A ScriptableObject asset type with no fields of its own.
 */
using UnityEngine;

public class SpriteArray : ScriptableObject
{
}
