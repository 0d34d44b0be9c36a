/*
 * Abstract base for the fail-to-mine conditions, holding the optional materialType that each tool
 * subclass filters on.
 */
using System;
using UnityEngine;

[Serializable]
[ConditionCategory("Mining")]
public abstract class OnFailToMineMaterial : SimpleIfCondition
{
    [Tooltip("Can be left empty, in which case condition will be met when the player fails to mine ANY ore")]
    [SerializeField] public VoxelMaterial materialType;
}
