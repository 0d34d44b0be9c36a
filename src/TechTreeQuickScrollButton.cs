/*
 * A quick-bar button for one production terminal config: Set stores the owning TechTreeUI and the
 * config, wires a click to scroll the tree to that terminal, and styles the button. Refresh always
 * shows the tier number, and shows the terminal name only once TechTreeState reports that tier
 * discovered, otherwise the mystery string. The static selectedButton is shared by all instances,
 * so at most one button uses selected colors, and Select moves it and restyles both the old and
 * new button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TechTreeQuickScrollButton : MouseInteraction
{
    public static TechTreeQuickScrollButton selectedButton;

    public const string MYSTERY_PT_STRING = "???";

    [SerializeField]
    public TextMeshProUGUI productionTerminalPT;

    [SerializeField]
    public TextMeshProUGUI productionTerminalName;

    [SerializeField]
    public Image outline;

    [SerializeField]
    public Image interior;

    [Header("Button Colors")]
	[SerializeField]
	public Color unknownOutlineColor;

    [SerializeField]
    public Color unknownInteriorColor;

    [SerializeField]
    public Color unknownTextColor;

    [Space(10f)]
    [SerializeField]
    public Color hoveredOutlineColor;

    [SerializeField]
    public Color hoveredInteriorColor;

    [SerializeField]
    public Color hoveredTextColor;

    [Space(10f)]
    [SerializeField]
    public Color selectedOutlineColor;

    [SerializeField]
    public Color selectedInteriorColor;

    [SerializeField]
    public Color selectedTextColor;

    [Space(10f)]
    [SerializeField]
    public Color validTextColor;

    public bool isMysteryPt;

    public TechTreeUI techTreeUI;

    public ProdTerminalConfig ptConfig;

    public void Set(TechTreeUI techTreeUI, ProdTerminalConfig ptConfig)
    {
        this.techTreeUI = techTreeUI;
        this.ptConfig = ptConfig;
        OnClick = () => techTreeUI.ScrollToProductionTerminal(ptConfig);
        Refresh();
    }

    /// <summary>
    /// A terminal whose tier is not discovered yet shows as a mystery.
    /// </summary>
    public void Refresh()
    {
        isMysteryPt = !TechTreeState.Instance.IsTierDiscovered(ptConfig.tier);
        productionTerminalPT.text = string.Format(TechTreeTierUI.LOC_TIER_NUMBER, (int)ptConfig.tier);
        productionTerminalName.text = isMysteryPt ? MYSTERY_PT_STRING : ptConfig.name;

        bool selected = selectedButton == this;
        // Selection outranks hover, and hover outranks the unknown colors; hover only counts as of
        // this Refresh call. The name text ignores hover and uses the unknown or valid color by
        // discovery.
        outline.color = selected ? selectedOutlineColor : (isMouseOver ? hoveredOutlineColor : unknownOutlineColor);
        interior.color = selected ? selectedInteriorColor : (isMouseOver ? hoveredInteriorColor : unknownInteriorColor);
        productionTerminalName.color = selected ? selectedTextColor : (isMysteryPt ? unknownTextColor : validTextColor);
    }

    public void Select()
    {
        TechTreeQuickScrollButton previous = selectedButton;
        selectedButton = this;
        // The old button is refreshed after selectedButton changes so that it drops its selected
        // colors; it is null on the first selection.
        if (previous != null)
            previous.Refresh();
        Refresh();
    }
}
