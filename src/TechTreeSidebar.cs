/*
 * Fills the tech tree's detail panel for one unlock. SetUnlock asks TechTreeState for the unlock's
 * state. When the state is Blocked, it replaces the name, description, tier and icon with
 * placeholders and hides the list of what the unlock gives. Otherwise it writes the unlock's core
 * cost, dependencies and active state. It then gathers the schematics recipes that require this
 * unlock into a shared list, one per output, spreads them over a fixed set of row widgets, and
 * counts any overflow in a "+N" label.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeSidebar : MonoBehaviour
{
	public const string LOC_SCANS_STATUS = "[ SCANNED: {0}/{1} ]";

	public const string LOC_UNLOCKS_TITLE = "Unlocks:";

	/// <summary>
	/// Placeholder for the name and description of a Blocked unlock.
	/// </summary>
	public const string LOC_UKNOWN_NODE = "[ UNKNOWN ]";

	/// <summary>
	/// {0} takes the comma-joined display names of the unlock's dependencies.
	/// </summary>
	public const string LOC_DEPENDENCY = "Dependency: {0}";

	[Tooltip("Main canvas group for the entire panel to be shown when selecting any Unlock in the tech tree")]
	[SerializeField]
	public CanvasGroup _myCanvasGroup;

	[Header("Unlock Item")]
	[Tooltip("Shows the Unlock's name when reveleaed, otherwise an \"unknown\" label")]
	[SerializeField]
	public TextMeshProUGUI unlockName;

	[Tooltip("If not blocked, shows the Unlock's required tier")]
	[SerializeField]
	public TextMeshProUGUI unlockStatus;

	[Space(10f)]
	[Tooltip("Shows the Unlock's description when reveleaed, otherwise an \"unknown\" label")]
	[SerializeField]
	public TextMeshProUGUI unlockDescription;

	[Space(10f)]
	[Tooltip("Shows the Unlock's icon when reveleaed, \"Glitched Sprite\" when completely hidden, or \"Normal Sprite\" if the Unlock doesn't have a custom icon")]
	[SerializeField]
	public Image unlockImage;

	[Tooltip("Sprite to use when the Unlock is completely hidden")]
	[SerializeField]
	public Sprite glitchedSprite;

	[Tooltip("Sprite to use when the Unlock is visible but doesn't have a custom icon")]
	[SerializeField]
	public Sprite normalSprite;

	[Header("Requirements")]
	[Tooltip("Show how many cores this unlock needs.\n If it does NOT require any cores, its parent will get deactivated")]
	[SerializeField]
	public CoreNeedCard unlockCoreReq;

	[Tooltip("Show how much power this Unlock requires if applicable.\nIf it does NOT require any power, its parent will get deactivated")]
	[SerializeField]
	public TextMeshProUGUI powerRequired;

	[Tooltip("Show any dependencies for this unlock, or turn the game object off")]
	[SerializeField]
	public TextMeshProUGUI dependenciesText;

	[Header("Active State")]
	[Tooltip("Shown when the Unlock is currently Active")]
	[SerializeField]
	public GameObject showWhenActive;

	[Tooltip("Shown when the Unlock is Inactive")]
	[SerializeField]
	public GameObject showWhenInactive;

	[Tooltip("Shown when the Unlock requires more scans.\nUpdating both its text and toggles the game object on or off.")]
	[SerializeField]
	public TextMeshProUGUI showWhenNeedsScanning;

	[Header("Dependencies")]
	[Tooltip("Will show the Unlocks title unless the Unlock is blocked, in which case will show an empty string")]
	[SerializeField]
	public TextMeshProUGUI unlockTitle;

	[Tooltip("Shown if the Unlock has more dependencies than the number of Instanced Unlock List items below")]
	[SerializeField]
	public TextMeshProUGUI moreUnlocksText;

	[Tooltip("A list of all the technologies getting unlocked")]
	[SerializeField]
	public List<UnlockSidebarInfo> instancedUnlockList;

	/// <summary>
	/// Cleared and refilled on every SetUnlock call; DoesRecipeExists searches it, so it only holds
	/// the recipes collected so far in the current call.
	/// </summary>
	public List<SchematicsRecipeData> _reusedListForUnlockedResources;

	public Unlock _currentUnlock;

	public Unlock CurrentUnlock
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _currentUnlock;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_currentUnlock = value;
		}
	}

	/// <summary>
	/// Exposes the scan-status label to other code; SetUnlock itself only hides it.
	/// </summary>
	public TextMeshProUGUI ScansNeededLabel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return showWhenNeedsScanning;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetUnlock(Unlock unlock)
	{
		CurrentUnlock = unlock;
		// A null unlock hides the whole panel and leaves every other widget as the last unlock set
		// it.
		_myCanvasGroup.SetCGActive(unlock != null);
		if (unlock == null)
			return;

		TechTreeState.UnlockState state = TechTreeState.Instance.GetUnlockState(unlock);
		// Only the Blocked state hides content; every other state shows the unlock in full.
		bool blocked = state == TechTreeState.UnlockState.Blocked;
		unlockName.text = blocked ? LOC_UKNOWN_NODE : unlock.displayName;
		unlockDescription.text = blocked ? LOC_UKNOWN_NODE : unlock.description;
		// The tier text reuses the tier band's format, so an underlying tier value of 3 reads
		// "T3".
		unlockStatus.text = blocked ? string.Empty : string.Format(TechTreeTierUI.LOC_TIER_NUMBER, (int)unlock.tier);
		// Sprite fallback: the glitched sprite when blocked, else the unlock's own sprite, else
		// the generic one.
		unlockImage.sprite = blocked ? glitchedSprite : (unlock.sprite != null ? unlock.sprite : normalSprite);

		// The core card's parent is hidden when the unlock needs no cores, for example coresNeeded
		// 0; the card itself is still updated either way.
		unlockCoreReq.transform.parent.gameObject.SetActive(unlock.coresNeeded > 0);
		unlockCoreReq.SetCoreColor(unlock.coreTypeNeeded);
		unlockCoreReq.SetXAmount(unlock.coreTypeNeeded, unlock.coresNeeded);
		// No unlock in this build needs power.
		powerRequired.transform.parent.gameObject.SetActive(false);

		var dependencyNames = new List<string>();
		foreach (Unlock dependency in unlock.dependencies)
			dependencyNames.Add(dependency.displayName);
		// The text is formatted even with no dependencies, which gives "Dependency: " on a hidden
		// object.
		dependenciesText.gameObject.SetActive(dependencyNames.Count > 0);
		dependenciesText.text = string.Format(LOC_DEPENDENCY, string.Join(", ", dependencyNames));

		// The active and inactive markers are exact opposites, so one of them is always shown.
		showWhenActive.SetActive(state == TechTreeState.UnlockState.Active);
		showWhenInactive.SetActive(state != TechTreeState.UnlockState.Active);
		showWhenNeedsScanning.gameObject.SetActive(false);

		// The recipes it unlocks, one row per output.
		unlockTitle.text = blocked ? string.Empty : LOC_UNLOCKS_TITLE;
		// Recipes are matched by reference to this unlock. A recipe whose output was already
		// collected is skipped, so two recipes making the same item give one row.
		_reusedListForUnlockedResources.Clear();
		foreach (SchematicsRecipeData recipe in GameDefines.instance.schematicsRecipeEntries)
		{
			if (recipe.requiredUnlock == unlock && !DoesRecipeExists(recipe))
				_reusedListForUnlockedResources.Add(recipe);
		}
		for (int i = 0; i < instancedUnlockList.Count; i++)
		{
			// Rows fill in list order: with 5 row widgets and 7 recipes, rows 0 to 4 show the
			// first five recipes and the last two are only counted.
			bool shown = !blocked && i < _reusedListForUnlockedResources.Count;
			instancedUnlockList[i].gameObject.SetActive(shown);
			if (shown)
				instancedUnlockList[i].Set(_reusedListForUnlockedResources[i]);
		}
		// In the same example, more is 7 − 5 = 2, shown as "+2". With fewer recipes than rows,
		// more is zero or negative and the label stays hidden, though its text is still written.
		int more = _reusedListForUnlockedResources.Count - instancedUnlockList.Count;
		moreUnlocksText.gameObject.SetActive(!blocked && more > 0);
		moreUnlocksText.text = "+" + more;
	}

	/// <summary>
	/// Linear scan of the recipes collected so far in this SetUnlock call, so each check costs more
	/// as the list grows.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool DoesRecipeExists(SchematicsRecipeData schematicsRecipeData)
	{
		// A recipe whose output is already listed.
		return _reusedListForUnlockedResources.Exists(recipe => recipe.output == schematicsRecipeData.output);
	}
}
