using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using I2.Loc;
using Mirror;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tech tree carousel page. It owns the tier list, sidebar, grid, category and quick scroll
/// buttons, and the bottom bar's core and power readouts.
/// </summary>
public class TechTreeUI : CarouselMenu
{
	/// <summary>
	/// Upper bound on production terminal groups shown at once.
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
	/// Tier UIs created from tierUIPrefab under tierContainer.
	/// </summary>
	public List<TechTreeTierUI> tierUiList;

	[Header("Category Buttons")]
	[SerializeField]
	public TechTreeCategoryButton categoryButtonPrefab;

	/// <summary>
	/// Category buttons kept in a list so they can be reused rather than recreated.
	/// </summary>
	public List<TechTreeCategoryButton> cachedButtons;

	[SerializeField]
	public RectTransform categoryButtonParent;

	[Header("Quick Scroll Buttons")]
	[SerializeField]
	public TechTreeQuickScrollButton quickScrollButtonPrefab;

	/// <summary>
	/// Quick scroll buttons, kept for reuse in the same way as the category buttons.
	/// </summary>
	public List<TechTreeQuickScrollButton> cachedQuickScrollButtons;

	[SerializeField]
	public RectTransform quickScrollButtonParent;

	[Header("Production Terminal Groups")]
	[SerializeField]
	public GameObject productionTerminalGroupPrefab;

	public List<GameObject> cachedPTGroups;

	/// <summary>
	/// Height stored for each research tier. Keys are tiers, so each tier has at most one entry.
	/// </summary>
	public Dictionary<TechTreeState.ResearchTier, float> cachedResearchTiersAndHeight;

	/// <summary>
	/// The field name is spelled "Terinal". Serialized scene references depend on the name as
	/// written.
	/// </summary>
	[SerializeField]
	public RectTransform productionTerinalGroupParent;

	[Header("Bottom Bar Info")]
	[SerializeField]
	public List<ResearchCoreDefinition.CoreType> coreTypesToDisplay;

	/// <summary>
	/// A set, so each core type can appear at most once even if listed more than once above.
	/// </summary>
	public HashSet<ResearchCoreDefinition.CoreType> createdCoreCards;

	[SerializeField]
	public CoreNeedCard corePrefab;

	[SerializeField]
	public RectTransform coreParent;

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

	/// <summary>
	/// Marks that Init has run.
	/// </summary>
	public bool _hasInit;

	/// <summary>
	/// Maps an int key to its UI group. There is one group per key.
	/// </summary>
	public Dictionary<int, TechTreePTGroup> _ptsToUIGroup;

	public float bottomBarHeight
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(float);
		}
	}

	public Color DependencyColorDefault
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(Color);
		}
	}

	public Color DependencyColorHighlight
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(Color);
		}
	}

	public Unlock.TechCategory SelectedCategory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(Unlock.TechCategory);
		}
	}

	public TechTreeGrid GridUI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return null;
		}
	}

	public ButtonPromptUI ControllerPrevPrompt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(ButtonPromptUI);
		}
	}

	public ButtonPromptUI ControllerNextPrompt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(ButtonPromptUI);
		}
	}

	public TechTreeSidebar Sidebar
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return null;
		}
	}

	public RectTransform CoresParent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(RectTransform);
		}
	}

	public RectTransform PowerParent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(RectTransform);
		}
	}

	public Dictionary<int, TechTreePTGroup> PTsToUIGroup
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DetectNotEnoughCores()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectHeroTech(Unlock unlock)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnOpen()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnClose(bool closeCarouselUI = true)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void HardRefresh()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ScrollToProductionTerminal(ProdTerminalConfig terminalConfig)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Open()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Close(bool closeCarousel = false)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldGrayOut()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPTGroupsLabelFollowEnabled(bool enabled)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshTiers()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshCores()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshCategoryButtons()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TechTreeCategoryButton GetCategoryButton(Unlock.TechCategory category)
	{
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectQuickScrollButtonByTier(TechTreeState.ResearchTier tier)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SelectNextQuickScrollButton()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SelectPreviousQuickScrollButton()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshSidebarInfo(int unlockId)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSidebarInfo(Unlock unlock)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FocusOnTech(Unlock unlock)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshBlockedTierUI()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetCoresAndPower()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateGrid()
	{
	}
}
