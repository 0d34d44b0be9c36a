using System.Runtime.CompilerServices;
using MilkShake;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// One tier band in the tech tree: title, tier number, hero tech and blocker.
/// </summary>
public class TechTreeTierUI : MonoBehaviour
{
	/// <summary>
	/// Format string for the tier number. For example, 3 gives "T3".
	/// </summary>
	public const string LOC_TIER_NUMBER = "T{0}";

	public RectTransform xfm;

	[SerializeField]
	public TMPro.TextMeshProUGUI titleText;

	[SerializeField]
	public TMPro.TextMeshProUGUI tierNumberText;

	[SerializeField]
	public Image titleBG;

	[SerializeField]
	public Sprite discoveredTitleBGSprite;

	[SerializeField]
	public Sprite undiscoveredTitleBGSprite;

	[Space(10f)]
	[SerializeField]
	public Image tierLine;

	[SerializeField]
	public Sprite discoveredTierLine;

	[SerializeField]
	public Sprite undiscoveredTierLine;

	[Space(10f)]
	[SerializeField]
	public GameObject selectionHighlight;

	[Space(10f)]
	[Header("Tier Hero Tech")]
	[SerializeField]
	public MouseInteraction heroTechMouseInteraction;

	[SerializeField]
	public CanvasGroup heroTechIconCanvasGroup;

	/// <summary>
	/// Alpha applied to the hero tech icon's canvas group while it is locked. CanvasGroup alpha
	/// runs from 0 to 1.
	/// </summary>
	[SerializeField]
	public float heroTechLockedAlpha;

	[Space(10f)]
	[SerializeField]
	public Image heroTechImage;

	[SerializeField]
	public Image heroTechBGImage;

	[Space(10f)]
	[SerializeField]
	public Image tierBlockerUI;

	/// <summary>
	/// Offset applied when auto-scrolling to this tier.
	/// </summary>
	[SerializeField]
	public float autoScrollOffset;

	public Unlock heroTech;

	public TechTreeState.ResearchTier tier;

	/// <summary>
	/// Discovered state. It selects between the discovered and undiscovered sprites for both the
	/// title background and the tier line.
	/// </summary>
	public bool wasDiscovered;

	public Sprite unlockedTechHeroBackground;

	public Unlock TierHeroTech
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return null;
		}
	}

	public TechTreeState.ResearchTier Tier
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(TechTreeState.ResearchTier);
		}
	}

	public float ScrollToPosition
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(float);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitTierUI(TechTreeState.ResearchTier newTier, float height, string terminalName = "")
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetCursorHighlight(bool hasCursorHighlight)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeroTierTech(Unlock heroTech)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MouseHover()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExitMouseHover()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MouseClick()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetBlockerAbled(bool abled)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetTierIndexWithinPT()
	{
		return 0;
	}
}
