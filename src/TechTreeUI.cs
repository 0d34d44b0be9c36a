/*
 * Runs the tech tree menu as a carousel page. Open builds everything once through Init from
 * TechTreeState's unlocks: category columns and buttons, one band per tier stacked downward, a
 * node per unlock, quick scroll buttons and label groups for production terminals, and core cards
 * for the bottom bar. Later refreshes only update what exists. HardRefresh re-reads tiers,
 * blockers and category highlights, then runs SoftRefresh, which updates nodes, core counts,
 * stored power and the sidebar. Selection goes through SetSidebarInfo, and scrolling sets a target
 * on the grid that UpdateGrid eases toward on each input tick while the menu is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using I2.Loc;
using Mirror;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeUI : CarouselMenu
{
	/// <summary>
	/// Caps how many production terminals get a quick scroll button and a label group.
	/// </summary>
	public const int TOTAL_PTS_TO_SHOW = 6;

	[Space(10f)]
	[SerializeField]
	public TechTreeSidebar sidebarUI;

	[SerializeField]
	public TechTreeGrid gridUI;

	[Header("Tiers")]
	[SerializeField]
	public RectTransform tierContainer;

	[SerializeField]
	public TechTreeTierUI tierUIPrefab;

	[SerializeField]
	public RectTransform bottomBar;

	/// <summary>
	/// Tier bands in ascending tier order, as Init sorts them; the list is shared with the grid.
	/// </summary>
	public List<TechTreeTierUI> tierUiList;

	[Header("Category Buttons")]
	[SerializeField]
	public TechTreeCategoryButton categoryButtonPrefab;

	/// <summary>
	/// Category buttons in enum order, only for categories that have unlocks.
	/// </summary>
	public List<TechTreeCategoryButton> cachedButtons;

	[SerializeField]
	public RectTransform categoryButtonParent;

	[Header("Quick Scroll Buttons")]
	[SerializeField]
	public TechTreeQuickScrollButton quickScrollButtonPrefab;

	public List<TechTreeQuickScrollButton> cachedQuickScrollButtons;

	[SerializeField]
	public RectTransform quickScrollButtonParent;

	[Header("Production Terminal Groups")]
	[SerializeField]
	public GameObject productionTerminalGroupPrefab;

	public List<GameObject> cachedPTGroups;

	/// <summary>
	/// Filled by Init with each tier's band height; every entry equals the grid's single tier
	/// height.
	/// </summary>
	public Dictionary<TechTreeState.ResearchTier, float> cachedResearchTiersAndHeight;

	[SerializeField]
	public RectTransform productionTerinalGroupParent;

	[Header("Bottom Bar Info")]
	[SerializeField]
	public List<ResearchCoreDefinition.CoreType> coreTypesToDisplay;

	/// <summary>
	/// Core types that already have a card, so a type listed twice in coreTypesToDisplay gets only
	/// one card.
	/// </summary>
	public HashSet<ResearchCoreDefinition.CoreType> createdCoreCards;

	[SerializeField]
	public CoreNeedCard corePrefab;

	[SerializeField]
	public RectTransform coreParent;

	/// <summary>
	/// Card i shows the i-th distinct type of coreTypesToDisplay; RefreshCores and
	/// DetectNotEnoughCores rely on that order.
	/// </summary>
	public List<CoreNeedCard> activeCoreCards;

	[Space(10f)]
	[SerializeField]
	public RectTransform powerParent;

	[SerializeField]
	public TMPro.TextMeshProUGUI storedPowerText;

	[SerializeField]
	public TMPro.TextMeshProUGUI productionPowerText;

	[SerializeField]
	public Image powerUseFill;

	[Header("Controller Button Prompts")]
	[SerializeField]
	public ButtonPromptUI prevControllerPrompt;

	[SerializeField]
	public ButtonPromptUI nextControllerPrompt;

	[SerializeField]
	public ButtonPromptUI activateTechPrompt;

	[SerializeField]
	public ButtonPromptUI exitMenuControllerPrompt;

	[Header("Dependency Lines")]
	[SerializeField]
	public Color dependencyColorDefault;

	[SerializeField]
	public Color dependencyColorHighlight;

	[Header("Tutorial Hero Tech")]
	[SerializeField]
	public Unlock tutorialHeroUnlock;

	public bool _hasInit;

	/// <summary>
	/// Terminal label groups keyed by config id; a repeated id keeps the last group created.
	/// </summary>
	public Dictionary<int, TechTreePTGroup> _ptsToUIGroup;

	public float bottomBarHeight
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return bottomBar.sizeDelta.y;
		}
	}

	public Color DependencyColorDefault
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return dependencyColorDefault;
		}
	}

	public Color DependencyColorHighlight
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return dependencyColorHighlight;
		}
	}

	public Unlock.TechCategory SelectedCategory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return gridUI._curCategory;
		}
	}

	public TechTreeGrid GridUI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return gridUI;
		}
	}

	public ButtonPromptUI ControllerPrevPrompt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return prevControllerPrompt;
		}
	}

	public ButtonPromptUI ControllerNextPrompt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return nextControllerPrompt;
		}
	}

	public TechTreeSidebar Sidebar
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return sidebarUI;
		}
	}

	public RectTransform CoresParent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return coreParent;
		}
	}

	public RectTransform PowerParent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return powerParent;
		}
	}

	public Dictionary<int, TechTreePTGroup> PTsToUIGroup
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _ptsToUIGroup;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init()
	{
		// Open calls Init every time, so this guard keeps the widgets from being built a second
		// time.
		if (_hasInit)
			return;
		_hasInit = true;
		gridUI._parentUi = this;
		_ptsToUIGroup = new Dictionary<int, TechTreePTGroup>();
		cachedResearchTiersAndHeight = new Dictionary<TechTreeState.ResearchTier, float>();
		gridUI._tierScrollPositions = new Dictionary<int, float>();
		createdCoreCards = new HashSet<ResearchCoreDefinition.CoreType>();
		List<Unlock> unlocks = TechTreeState.Instance.unlocks;

		// Categories: a column and a button for each category that has unlocks, in the enum's order.
		var containers = new List<TechTreeCategoryContainer>();
		// Worked case: with categories A, B and C where only A and C have unlocks, the mapping
		// becomes [0, -1, 1] and C's column sits at x = 1 × (width + spacing).
		foreach (Unlock.TechCategory category in Enum.GetValues(typeof(Unlock.TechCategory)))
		{
			bool used = unlocks.Exists(unlock => unlock.category == category);
			// -1 marks a category without unlocks; nodes later look up their column here by the
			// category's int value.
			gridUI._categoryMapping.Add(used ? containers.Count : -1);
			if (!used)
				continue;
			gridUI._visibleCategories.Add((int)category);
			TechTreeCategoryContainer container = Instantiate(gridUI.categoryPrefab, gridUI.scrollContent);
			container.category = category;
			container.transform.localPosition = new Vector3(containers.Count * (gridUI._categoryWidth + gridUI._categorySpacing), 0f, 0f);
			containers.Add(container);

			TechTreeCategoryButton button = Instantiate(categoryButtonPrefab, categoryButtonParent);
			button.category = category;
			button.label.text = category.ToString();
			// The lambda captures this button, so each click selects its own category and then
			// relights all the buttons.
			button.OnClick = () =>
			{
				gridUI._curCategory = button.category;
				RefreshCategoryButtons();
			};
			cachedButtons.Add(button);
		}
		gridUI.categoryContainers = containers.ToArray();
		// The first visible category starts selected; with no unlocks the grid's category is left
		// unchanged.
		if (containers.Count > 0)
			gridUI._curCategory = containers[0].category;

		// Tiers: a band for each tier that has unlocks, from the lowest down.
		var tiers = new List<TechTreeState.ResearchTier>();
		foreach (Unlock unlock in unlocks)
		{
			if (!tiers.Contains(unlock.tier))
				tiers.Add(unlock.tier);
		}
		// Sorted by the enum's values, so lower tiers get the upper bands.
		tiers.Sort();
		float y = 0f;
		foreach (TechTreeState.ResearchTier tier in tiers)
		{
			TechTreeTierUI tierUI = Instantiate(tierUIPrefab, tierContainer);
			ProdTerminalConfig terminal = GameDefines.instance.GetProdTerminalConfigByTier(tier);
			tierUI.InitTierUI(tier, gridUI._tierHeight, terminal != null ? terminal.name : string.Empty);
			// Routes the hero icon's click to the band's MouseClick, which forwards it to
			// SelectHeroTech.
			tierUI.heroTechMouseInteraction.OnClick = tierUI.MouseClick;
			tierUI.xfm.anchoredPosition = new Vector2(0f, -y);
			// The band's distance from the top becomes its scroll position; with height 200 and
			// padding 20 the bands sit at 0, 220 and 440.
			gridUI._tierScrollPositions[(int)tier] = y;
			cachedResearchTiersAndHeight[tier] = gridUI._tierHeight;
			tierUiList.Add(tierUI);
			y += gridUI._tierHeight + gridUI._tierPadding;
		}
		gridUI.tierUiList = tierUiList;
		gridUI.numTiers = tiers.Count;
		// Content height is the final y, which includes one trailing padding, so three such bands
		// give 660.
		gridUI.scrollContent.sizeDelta = new Vector2(gridUI.scrollContent.sizeDelta.x, y);

		// Nodes: one per unlock, in its category's column and its tier's band, side by side when
		// they share both.
		var nodes = new List<TechTreeNode>();
		foreach (Unlock unlock in unlocks)
		{
			int column = gridUI._categoryMapping[(int)unlock.category];
			// sharing counts all unlocks in this category and tier; index counts those already
			// placed, so it runs 0, 1, 2 and so on in list order.
			int sharing = unlocks.FindAll(other => other.category == unlock.category && other.tier == unlock.tier).Count;
			int index = nodes.FindAll(other => other._myUnlock.category == unlock.category && other._myUnlock.tier == unlock.tier).Count;
			TechTreeNode node = Instantiate(gridUI.elementPrefab, containers[column].transform);
			// The cell is split evenly: three unlocks sharing a width of 300 land at x = 0, 100
			// and 200, and y is the tier band's offset negated.
			node.xfm.anchoredPosition = new Vector2(index * gridUI._categoryWidth / sharing, -gridUI._tierScrollPositions[(int)unlock.tier]);
			node.Init(gridUI, unlock);
			nodes.Add(node);
		}
		gridUI.techTreeNodes = nodes.ToArray();

		// Production terminals: a quick scroll button and a label group for each.
		foreach (ProdTerminalConfig config in GameDefines.instance.prodTerminalConfigs)
		{
			// Checked before creating anything, so only the first six terminals in config order
			// get a button and a label group.
			if (cachedQuickScrollButtons.Count == TOTAL_PTS_TO_SHOW)
				break;
			TechTreeQuickScrollButton button = Instantiate(quickScrollButtonPrefab, quickScrollButtonParent);
			button.Set(this, config);
			cachedQuickScrollButtons.Add(button);

			GameObject groupObject = Instantiate(productionTerminalGroupPrefab, productionTerinalGroupParent);
			TechTreePTGroup group = groupObject.GetComponent<TechTreePTGroup>();
			group.productionTerminalGroupName.text = config.name;
			cachedPTGroups.Add(groupObject);
			_ptsToUIGroup[config.id] = group;
		}

		// Bottom bar: a card for each core type shown.
		foreach (ResearchCoreDefinition.CoreType coreType in coreTypesToDisplay)
		{
			// HashSet.Add returns false for a type that already has a card, so [A, B, A] makes two
			// cards, A then B.
			if (!createdCoreCards.Add(coreType))
				continue;
			CoreNeedCard card = Instantiate(corePrefab, coreParent);
			card.SetCoreColor(coreType);
			activeCoreCards.Add(card);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DetectNotEnoughCores()
	{
		// The selected unlock's core card shows the balance after paying, in red when short.
		Unlock unlock = sidebarUI.CurrentUnlock;
		// Acts only when the selected unlock is Unaffordable; any other state, or no selection,
		// leaves the cards alone.
		if (unlock == null || TechTreeState.Instance.GetUnlockState(unlock) != TechTreeState.UnlockState.Unaffordable)
			return;
		// The quest system hears of the shortfall; the player's cost is the one tried, as a purchase records it.
		PlayerInfo.FindLocalPlayerInfo().cost = unlock.coresNeeded;
		PlayerQuestSystem.instance.OnNeedsMoreCores();
		// Finds the card using the same distinct-type order the cards were made in. A core type
		// with no card stops here, after the quest system has already been told.
		int index = coreTypesToDisplay.Distinct().ToList().IndexOf(unlock.coreTypeNeeded);
		if (index < 0)
			return;
		int cores = TechTreeState.Instance.GetCoreCount(unlock.coreTypeNeeded);
		// The available figure can go negative: 3 cores held against 5 needed shows -2 out of 3.
		activeCoreCards[index].SetAvailableOutOfTotal(unlock.coreTypeNeeded, cores - unlock.coresNeeded, cores, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectHeroTech(Unlock unlock)
	{
		FocusOnTech(unlock);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnOpen()
	{
		HardRefresh();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnClose(bool closeCarouselUI = true)
	{
		// Clears each node's pressed flag before the base close, so no node stays marked as
		// pressed while the menu is shut.
		foreach (TechTreeNode node in gridUI.techTreeNodes)
			node.mouseDownOn = false;
		base.OnClose(closeCarouselUI);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		base.ProcessInput();
		// Base input runs first; everything after this, including the auto-scroll step, runs only
		// while the menu is open.
		if (!menuOpen)
			return;
		foreach (TechTreeCategoryButton button in cachedButtons)
			button.ProcessInput();
		foreach (TechTreeQuickScrollButton button in cachedQuickScrollButtons)
			button.ProcessInput();
		foreach (TechTreeTierUI tierUI in tierUiList)
			tierUI.heroTechMouseInteraction.ProcessInput();
		foreach (TechTreeNode node in gridUI.techTreeNodes)
			node.ProcessInput();
		UpdateGrid();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		foreach (TechTreeNode node in gridUI.techTreeNodes)
			node.Refresh();
		SetCoresAndPower();
		// Re-renders the current selection so it matches the refreshed tree; a null selection
		// keeps the panel hidden.
		SetSidebarInfo(sidebarUI.CurrentUnlock);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void HardRefresh()
	{
		// The order is tier art and quick scroll buttons, then blocker overlays, then category
		// highlights, then the lighter SoftRefresh pass.
		RefreshTiers();
		RefreshBlockedTierUI();
		RefreshCategoryButtons();
		SoftRefresh();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ScrollToProductionTerminal(ProdTerminalConfig terminalConfig)
	{
		// Highlights the button first, then starts scrolling to the terminal's own tier band.
		SelectQuickScrollButtonByTier(terminalConfig.tier);
		ScrollToTier(terminalConfig.tier);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Open()
	{
		Init();
		base.Open();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Close(bool closeCarousel = false)
	{
		base.Close(closeCarousel);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldGrayOut()
	{
		return base.ShouldGrayOut();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPTGroupsLabelFollowEnabled(bool enabled)
	{
		// Switches each label group component on or off; a disabled component stops receiving its
		// per-frame Unity updates.
		foreach (TechTreePTGroup group in _ptsToUIGroup.Values)
			group.enabled = enabled;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshTiers()
	{
		foreach (TechTreeTierUI tierUI in tierUiList)
			tierUI.Refresh();
		foreach (TechTreeQuickScrollButton button in cachedQuickScrollButtons)
			button.Refresh();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshCores()
	{
		// The cards were made in the order of the distinct core types.
		List<ResearchCoreDefinition.CoreType> coreTypes = coreTypesToDisplay.Distinct().ToList();
		// Card i gets the i-th distinct type's current count; for example, distinct types [A, B]
		// update card 0 with A's count and card 1 with B's.
		for (int i = 0; i < activeCoreCards.Count; i++)
			activeCoreCards[i].SetXAmount(coreTypes[i], TechTreeState.Instance.GetCoreCount(coreTypes[i]));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshCategoryButtons()
	{
		foreach (TechTreeCategoryButton button in cachedButtons)
			button.selectedHighlight.SetCGActive(button.category == SelectedCategory);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TechTreeCategoryButton GetCategoryButton(Unlock.TechCategory category)
	{
		return cachedButtons.Find(button => button.category == category);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectQuickScrollButtonByTier(TechTreeState.ResearchTier tier)
	{
		// The button of the last terminal at or below the tier.
		TechTreeQuickScrollButton found = null;
		foreach (TechTreeQuickScrollButton button in cachedQuickScrollButtons)
		{
			// Keeps the last button in list order whose terminal tier is not above the given tier;
			// if there is none, nothing is selected.
			if (button.ptConfig.tier <= tier)
				found = button;
		}
		if (found != null)
			found.Select();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SelectNextQuickScrollButton()
	{
		// IndexOf gives -1 when no button in this list is selected, so Next then moves to the
		// first button; on the last button it returns false.
		int index = cachedQuickScrollButtons.IndexOf(TechTreeQuickScrollButton.selectedButton) + 1;
		if (index >= cachedQuickScrollButtons.Count)
			return false;
		ScrollToProductionTerminal(cachedQuickScrollButtons[index].ptConfig);
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SelectPreviousQuickScrollButton()
	{
		// From -1 this gives -2, so Previous with nothing selected returns false, just as it does
		// on the first button.
		int index = cachedQuickScrollButtons.IndexOf(TechTreeQuickScrollButton.selectedButton) - 1;
		if (index < 0)
			return false;
		ScrollToProductionTerminal(cachedQuickScrollButtons[index].ptConfig);
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshSidebarInfo(int unlockId)
	{
		// An id with no matching unlock yields null, which hides the sidebar and clears the
		// selection.
		SetSidebarInfo(TechTreeState.Instance.unlocks.Find(unlock => unlock.uniqueID == unlockId));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSidebarInfo(Unlock unlock)
	{
		sidebarUI.SetUnlock(unlock);
		// -1 records that nothing is selected.
		gridUI._lastSelection = unlock != null ? unlock.uniqueID : -1;
		foreach (TechTreeNode node in gridUI.techTreeNodes)
			node.SetSelected(node._myUnlock == unlock);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FocusOnTech(Unlock unlock)
	{
		SetSidebarInfo(unlock);
		// Reads unlock.tier, so the unlock must be non-null here, unlike in SetSidebarInfo.
		ScrollToTier(unlock.tier);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshBlockedTierUI()
	{
		foreach (TechTreeTierUI tierUI in tierUiList)
			tierUI.SetBlockerAbled(!TechTreeState.Instance.IsTierDiscovered(tierUI.Tier));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetCoresAndPower()
	{
		RefreshCores();
		int storedPower = 0;
		// Stored power is the sum of every network's power value.
		foreach (PowerNet network in Game.instance.powerManager.GetAllNetworks())
			storedPower += network.power;
		storedPowerText.text = storedPower.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateGrid()
	{
		if (!gridUI.autoScrolling)
			return;
		// progress is elapsed time divided by AUTO_SCROLL_TIME: 0 at the start and 1 when the time
		// is up.
		float progress = (Time.time - gridUI.scrollStartTime) / TechTreeGrid.AUTO_SCROLL_TIME;
		// Each step lerps from the already moved offset, so the motion eases in: a quarter of the
		// way through the time, the offset covers a quarter of the remaining gap. At progress 1 or
		// more it snaps to the target.
		gridUI.currentScrollOffset = progress >= 1f ? gridUI.actualScrollTarget : Mathf.Lerp(gridUI.currentScrollOffset, gridUI.actualScrollTarget, progress);
		// Scrolling stops on the step that snapped to the target.
		gridUI.autoScrolling = progress < 1f;
		gridUI.scrollContent.anchoredPosition = new Vector2(gridUI.scrollContent.anchoredPosition.x, gridUI.currentScrollOffset);
	}

	// Starts the automatic scroll to a tier's band.
	void ScrollToTier(TechTreeState.ResearchTier tier)
	{
		// A tier without a band leaves the scroll unchanged.
		TechTreeTierUI tierUI = tierUiList.Find(t => t.Tier == tier);
		if (tierUI == null)
			return;
		// UpdateGrid picks this up on its next call and eases toward it from the current offset.
		gridUI.actualScrollTarget = tierUI.ScrollToPosition;
		gridUI.scrollStartTime = Time.time;
		gridUI.autoScrolling = true;
	}
}
