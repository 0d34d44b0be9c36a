using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the sidebar showing an unlocked recipe or upgrade.
/// </summary>
public class UnlockSidebarInfo : MonoBehaviour
{
	[Tooltip("Will show the Sprite of the unlocked resource or upgrade")]
	[SerializeField]
	public Image unlockUpgradeImage;

	[Tooltip("Will show the Display Name of the unlocked resource or upgrade")]
	[SerializeField]
	public TextMeshProUGUI unlockUpgradeTitle;

	[Tooltip("if displaying an Upgrade, these will show the building requirements")]
	[SerializeField]
	public UnlockIngredient[] ingredients;

	/// <summary>
	/// Ingredient types and quantities held as parallel arrays. Entries at the same index belong
	/// together.
	/// </summary>
	public ResourceInfo[] _thresherIngredientTypes;

	public int[] _thresherIngredientQuantities;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(SchematicsRecipeData schematicsRecipeData)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(UpgradeInfo upgradeInfo)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowIngredients(int count, ResourceInfo[] ingredientTypes, int[] ingredientQuantities)
	{
	}

	[Serializable]
	public struct UnlockIngredient
	{
		public GameObject Container;

		public Image Icon;

		public TextMeshProUGUI Name;

		public TextMeshProUGUI Count;
	}
}
