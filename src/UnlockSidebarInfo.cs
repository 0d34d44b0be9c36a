/*
 * Fills one row of the tech tree sidebar with a recipe's output or an upgrade's name. Only
 * thresher recipes show ingredients. Their items and quantities are copied into two parallel
 * arrays and passed to ShowIngredients, which fills the fixed ingredient slots from the front and
 * hides the rest.
 */
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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
	/// Parallel to _thresherIngredientQuantities; both arrays are rebuilt on each thresher Set.
	/// </summary>
	public ResourceInfo[] _thresherIngredientTypes;

	public int[] _thresherIngredientQuantities;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(SchematicsRecipeData schematicsRecipeData)
	{
		unlockUpgradeImage.sprite = schematicsRecipeData.output.icon;
		unlockUpgradeTitle.text = schematicsRecipeData.output.displayName;
		if (schematicsRecipeData.craftType != CraftingMethod.Thresher)
		{
			// A count of zero hides every slot and never reads the null arrays.
			ShowIngredients(0, null, null);
			return;
		}

		// A thresher recipe shows what goes in.
		int count = schematicsRecipeData.ingredients.Count;
		_thresherIngredientTypes = new ResourceInfo[count];
		_thresherIngredientQuantities = new int[count];
		for (int i = 0; i < count; i++)
		{
			_thresherIngredientTypes[i] = schematicsRecipeData.ingredients[i].item;
			_thresherIngredientQuantities[i] = schematicsRecipeData.ingredients[i].quantity;
		}
		ShowIngredients(count, _thresherIngredientTypes, _thresherIngredientQuantities);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(UpgradeInfo upgradeInfo)
	{
		// An upgrade has no icon or building cost in this build's data.
		unlockUpgradeImage.sprite = null;
		unlockUpgradeTitle.text = upgradeInfo.name;
		ShowIngredients(0, null, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowIngredients(int count, ResourceInfo[] ingredientTypes, int[] ingredientQuantities)
	{
		for (int i = 0; i < ingredients.Length; i++)
		{
			// Slots beyond count are hidden: 2 ingredients in 4 slots fill slots 0 and 1, and
			// ingredients beyond the last slot are not shown.
			ingredients[i].Container.SetActive(i < count);
			if (i >= count)
				continue;
			ingredients[i].Icon.sprite = ingredientTypes[i].icon;
			ingredients[i].Name.text = ingredientTypes[i].displayName;
			ingredients[i].Count.text = ingredientQuantities[i].ToString();
		}
	}

	[Serializable]
	public struct UnlockIngredient
	{
		/// <summary>
		/// Toggled as a whole to show or hide this slot.
		/// </summary>
		public GameObject Container;

		public Image Icon;

		public TextMeshProUGUI Name;

		public TextMeshProUGUI Count;
	}
}
