/*
 * Draws one horizontal band of the tech tree for a research tier. The band shows its height, tier
 * number and terminal name, discovered or undiscovered artwork, a blocker overlay and an optional
 * hero unlock icon. TechTreeUI creates one band per tier and calls InitTierUI once, then Refresh
 * on later refreshes. Refresh re-reads discovery from TechTreeState and re-applies the stored hero
 * unlock. Clicking the hero icon hands that unlock to the enclosing TechTreeUI, and
 * ScrollToPosition gives the scroll target that TechTreeUI uses to move to this band.
 */
using System.Runtime.CompilerServices;
using MilkShake;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class TechTreeTierUI : MonoBehaviour
{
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
	/// Icon alpha used while the hero unlock is still locked; an unlocked hero uses full alpha.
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

	[SerializeField]
	public float autoScrollOffset;

	public Unlock heroTech;

	public TechTreeState.ResearchTier tier;

	public bool wasDiscovered;

	/// <summary>
	/// Background applied to the hero icon once its unlock is unlocked.
	/// </summary>
	public Sprite unlockedTechHeroBackground;

	public Unlock TierHeroTech
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return heroTech;
		}
	}

	public TechTreeState.ResearchTier Tier
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return tier;
		}
	}

	/// <summary>
	/// TechTreeUI places each band at y = -offset, so this returns that offset plus
	/// autoScrollOffset; a band placed 440 down with an autoScrollOffset of 20 gives 460.
	/// </summary>
	public float ScrollToPosition
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// The band's top, measured down from the top of the scroll content.
			return -xfm.anchoredPosition.y + autoScrollOffset;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitTierUI(TechTreeState.ResearchTier newTier, float height, string terminalName = "")
	{
		tier = newTier;
		// Only the height changes; the width from the prefab is kept.
		xfm.sizeDelta = new Vector2(xfm.sizeDelta.x, height);
		// Casting to int gives the tier's underlying enum value, so a value of 2 reads "T2".
		tierNumberText.text = string.Format(LOC_TIER_NUMBER, (int)newTier);
		titleText.text = terminalName;
		Refresh();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh()
	{
		wasDiscovered = TechTreeState.Instance.IsTierDiscovered(tier);
		titleBG.sprite = wasDiscovered ? discoveredTitleBGSprite : undiscoveredTitleBGSprite;
		tierLine.sprite = wasDiscovered ? discoveredTierLine : undiscoveredTierLine;
		// Re-applies the current hero so its locked or unlocked look follows the latest unlock
		// state.
		SetHeroTierTech(heroTech);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetCursorHighlight(bool hasCursorHighlight)
	{
		selectionHighlight.SetActive(hasCursorHighlight);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeroTierTech(Unlock heroTech)
	{
		this.heroTech = heroTech;
		// With no hero the clickable icon is hidden, and MouseClick also ignores a null hero.
		heroTechMouseInteraction.gameObject.SetActive(heroTech != null);
		if (heroTech == null)
			return;

		heroTechImage.sprite = heroTech.sprite;
		bool unlocked = heroTech.GetIsUnlocked();
		heroTechIconCanvasGroup.alpha = unlocked ? 1f : heroTechLockedAlpha;
		// The background is set only when the hero is unlocked; a locked hero keeps whatever
		// background the image already has.
		if (unlocked)
			heroTechBGImage.sprite = unlockedTechHeroBackground;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MouseHover()
	{
		SetCursorHighlight(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExitMouseHover()
	{
		SetCursorHighlight(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MouseClick()
	{
		if (heroTech != null)
			GetComponentInParent<TechTreeUI>().SelectHeroTech(heroTech);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetBlockerAbled(bool abled)
	{
		tierBlockerUI.enabled = abled;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetTierIndexWithinPT()
	{
		// A terminal covers the tiers from its own up to the next terminal's.
		var ptTier = TechTreeState.ResearchTier.Tier0;
		foreach (ProdTerminalConfig config in GameDefines.instance.prodTerminalConfigs)
		{
			// Keeps the highest terminal tier that is not above this band's tier. With terminals
			// at tiers 0, 4 and 8 and this band at tier 6, ptTier ends at 4 and the result is 2.
			// With no terminal at or below, counting starts from Tier0.
			if (config.tier <= tier && config.tier > ptTier)
				ptTier = config.tier;
		}
		return tier - ptTier;
	}
}
