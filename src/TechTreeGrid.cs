/*
 * Holds the serialized references and runtime state for a scrolling tech tree layout: prefabs for
 * nodes and category containers, the scroll view parts, tier and category sizing, cursor and
 * quick-bar navigation, category paging and auto-scroll values. No behaviour is defined here, and
 * TechTreeNode reaches the owning TechTreeUI through _parentUi.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeGrid : MonoBehaviour
{
	public const float AUTO_SCROLL_TIME = 0.35f;

	public TechTreeNode elementPrefab;

	public TechTreeCategoryContainer categoryPrefab;

	public RectTransform scrollXfm;

	[SerializeField]
	public float joyMoveSpeed;

	[Header("Scroll View")]
	[SerializeField]
	public RectTransform viewport;

	[SerializeField]
	public RectTransform scrollContent;

	[SerializeField]
	public Scrollbar scrollbarVert;

	[SerializeField]
	[Space(10f)]
	public float _tierHeight;

	[SerializeField]
	public float _tierPadding;

	[SerializeField]
	public float _categoryWidth;

	[SerializeField]
	[Space(10f)]
	public RectTransform _purchaseButtonXfm;

	[SerializeField]
	[Space(10f)]
	public CanvasGroup _purchaseButtonCG;

	[SerializeField]
	public CanvasGroup _deactivateButtonCG;

	public TechTreeCategoryContainer[] categoryContainers;

	public TechTreeNode[] techTreeNodes;

	public Vector2Int[] tierIndices;

	public float _tierOffsetHeight;

	public float _categorySpacing;

	public List<int> _categoryMapping;

	public List<int> _visibleCategories;

	/// <summary>
	/// Each TechTreeNode goes through this for sidebar info, the not-enough-cores notice and
	/// HardRefresh after activation, so it must be assigned before nodes are clicked or held.
	/// </summary>
	public TechTreeUI _parentUi;

	public List<TechTreeTierUI> tierUiList;

	public int _lastSelectedTier;

	public int _lastCursor;

	public bool _isNavigatingQuickBar;

	public int _cursorToReturnToFromQuickBar;

	public int _lastSelection;

	public int _maxDisplayedTier;

	public Unlock.TechCategory _prevCategory;

	public Unlock.TechCategory _nextCategory;

	public Unlock.TechCategory _curCategory;

	public float _lastJoystickInputTick;

	public int numTiers;

	public bool autoScrolling;

	public float scrollStartTime;

	public float actualScrollTarget;

	public float currentScrollOffset;

	public Dictionary<int, float> _tierScrollPositions;

	/// <summary>
	/// None is the first member, so a default ENodeType value is None.
	/// </summary>
	public enum ENodeType
	{
		None,

		Tech,

		HeroTech
	}
}
