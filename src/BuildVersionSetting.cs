/*
 * A data asset type with no fields of its own.
 */
using UnityEngine;

public class BuildVersionSetting : ScriptableObject
{
}
