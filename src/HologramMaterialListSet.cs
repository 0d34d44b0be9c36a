/*
 * ScriptableObject grouping hologram material sets with one material array and one hide flag for
 * each of five states (default, invalid, deconstruct, out of inventory, build effect), all shown
 * read-only in the inspector through NaughtyAttributes.
 */
using NaughtyAttributes;
using UnityEngine;

public class HologramMaterialListSet : ScriptableObject
{
	[ReadOnly]
	public HologramMaterialSet[] materialSets;

	[Space(10f)]
	[ReadOnly]
	public bool hideOnDefault;

	[ReadOnly]
	public Material[] defaultMaterialList;

	[Space(10f)]
	[ReadOnly]
	public bool hideOnInvalid;

	[ReadOnly]
	public Material[] invalidMaterialList;

	[Space(10f)]
	[ReadOnly]
	public bool hideOnDeconstruct;

	[ReadOnly]
	public Material[] deconstructMaterialList;

	[Space(10f)]
	[ReadOnly]
	public bool hideOnOutOfInventory;

	[ReadOnly]
	public Material[] outOfInventoryMaterialList;

	[Space(10f)]
	[ReadOnly]
	public bool hideOnBuildEffect;

	[ReadOnly]
	public Material[] buildEffectMaterialList;

	[Space(10f)]
	[ReadOnly]
	public bool[] useDynamicEmission;
}
