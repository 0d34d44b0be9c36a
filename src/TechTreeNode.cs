/*
 * One tech tree node bound to an Unlock: Init stores the grid and unlock, wires a click to show
 * the unlock in the parent UI's sidebar, and styles the node. Refresh picks a background sprite
 * and two colors from the unlock state reported by TechTreeState, then fills in the name, icon and
 * core cost. ProcessInput tracks a left-button press on the node and, while the unlock stays
 * Available, fills an image along fillCurve. Once the hold reaches activateTime, it asks
 * TechTreeState to activate the unlock and has the parent UI hard-refresh.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeNode : MouseInteraction
{
	public CanvasGroup myCanvas;

	public RectTransform xfm;

	public Image icon;

    [Header("New indication")]
    [SerializeField]
    public CanvasGroup newCG;

    [Header("Detail Info")]
	public TextMeshProUGUI nodeNameText;

	public CanvasGroup scansCanvas;

	public CanvasGroup coreCostCG;

	public CoreInfoSquare coreSquare;

	public CanvasGroup textStatusCG;

	public TextMeshProUGUI statusText;

	public CanvasGroup needEnergyErrorCG;

	public TextMeshProUGUI needEnergyErrorText;

	[Space(10f)]
	public CanvasGroup selectionHighlight;

	public TextMeshProUGUI scansNeeded;

	public TextMeshProUGUI energyCost;

	[Header("Backgrounds")]
	[SerializeField]
	public Image nodeBackground;

	[SerializeField]
	public List<TextMeshProUGUI> secondaryElements;

	[Space(10f)]
	[SerializeField]
	[Tooltip("Activated")]
	public Sprite activeBackgroundSprite;

	[SerializeField]
	[Tooltip("Activated")]
	public Color activeTextColor;

	[SerializeField]
	[Tooltip("Activated")]
	public Color activeDetailColor;

	[Space(10f)]
	[SerializeField]
	[Tooltip("Not enough Cores to activate")]
	public Sprite unaffordableBackgroundSprite;

	[SerializeField]
	[Tooltip("Not enough Cores to activate")]
	public Color unaffordableTextColor;

	[SerializeField]
	[Tooltip("Not enough Cores to activate")]
	public Color unaffordableDetailColor;

	[Space(10f)]
	[SerializeField]
	[Tooltip("Has inactive dependencies")]
	public Sprite hintedBackgroundSprite;

	[SerializeField]
	[Tooltip("Has inactive dependencies")]
	public Color hintedTextColor;

	[SerializeField]
	[Tooltip("Has inactive dependencies")]
	public Color hintedDetailColor;

	[Space(10f)]
	[SerializeField]
	[Tooltip("Available but not yet activated, or has been deactivated")]
	public Sprite inactiveBackgroundSprite;

	[SerializeField]
	[Tooltip("Available but not yet activated, or has been deactivated")]
	public Color inactiveTextColor;

	[SerializeField]
	[Tooltip("Available but not yet activated, or has been deactivated")]
	public Color inactiveDetailColor;

	[Space(10f)]
	[SerializeField]
	[Tooltip("Tier not discovered yet, or not enough energy to activate")]
	public Sprite blockedBackgroundSprite;

	[SerializeField]
	[Tooltip("Tier not discovered yet, or not enough energy to activate")]
	public Color blockedTextColor;

	[SerializeField]
	[Tooltip("Tier not discovered yet, or not enough energy to activate")]
	public Color blockedDetailColor;

	[Space(10f)]
	[SerializeField]
	[Tooltip("Requires scan but player hasn't scanned enough yet")]
	public Sprite needScansBGSprite;

	[SerializeField]
	[Tooltip("Requires scan but player hasn't scanned enough yet")]
	public Color partialScanTextColor;

	[SerializeField]
	[Tooltip("Requires scan but player hasn't scanned enough yet")]
	public Color partialScanDetailColor;

	[Header("Sprites")]
	[SerializeField]
	[Tooltip("Default sprite if the Unlock doesn't have its own icon")]
	public Sprite iconSprite;

	[SerializeField]
	[Tooltip("Sprite for tech that isn't available or discovered on the tree")]
	public Sprite lockedSprite;

	[Header("Activate/Deactivate Time")]
	[SerializeField]
	public float activateTime;

	[SerializeField]
	public Image activateFill;

	[SerializeField]
	public Color activateFillColor;

	[SerializeField]
	public Color deactivateFillColor;

	[SerializeField]
	public AnimationCurve fillCurve;

	public int _unlockId;

	public Unlock _myUnlock;

	public TechTreeGrid _myGrid;

	public bool mouseDownOn;

	public float mouseDownAt;

	public bool activating;

	/// <summary>
	/// Asked of the TechTreeState singleton on every read and never cached, so it reflects an
	/// activation made elsewhere.
	/// </summary>
	public TechTreeState.UnlockState State => TechTreeState.Instance.GetUnlockState(_myUnlock);

	public void Init(TechTreeGrid grid, Unlock unlock)
	{
		_myGrid = grid;
		_myUnlock = unlock;
		_unlockId = unlock.uniqueID;
		// The lambda reads _myUnlock and _myGrid when it is invoked, not at Init, so the grid's
		// _parentUi need only be set by the time of the click.
		OnClick = () => _myGrid._parentUi.SetSidebarInfo(_myUnlock);
		// Init must run before Refresh or ProcessInput, since both dereference _myUnlock.
		Refresh();
	}

	/// <summary>
	/// Styles the node for its unlock's current state.
	/// </summary>
	public void Refresh()
	{
		// Read once, so the styling switch and the blocked and active checks below agree within
		// one call.
		TechTreeState.UnlockState state = State;
		Sprite background;
		Color textColor;
		Color detailColor;
		switch (state)
		{
			case TechTreeState.UnlockState.Active:
				background = activeBackgroundSprite; textColor = activeTextColor; detailColor = activeDetailColor;
				break;
			case TechTreeState.UnlockState.Blocked:
				background = blockedBackgroundSprite; textColor = blockedTextColor; detailColor = blockedDetailColor;
				break;
			case TechTreeState.UnlockState.Hinted:
				background = hintedBackgroundSprite; textColor = hintedTextColor; detailColor = hintedDetailColor;
				break;
			case TechTreeState.UnlockState.Unaffordable:
				background = unaffordableBackgroundSprite; textColor = unaffordableTextColor; detailColor = unaffordableDetailColor;
				break;
			// Any state not listed, such as Available, gets the inactive style.
			default:
				background = inactiveBackgroundSprite; textColor = inactiveTextColor; detailColor = inactiveDetailColor;
				break;
		}
		nodeBackground.sprite = background;
		nodeNameText.color = textColor;
		foreach (TextMeshProUGUI element in secondaryElements)
			element.color = detailColor;

		bool blocked = state == TechTreeState.UnlockState.Blocked;
		// A Blocked node hides its real name and icon behind the unknown-node text and
		// lockedSprite. Otherwise the unlock's own sprite is used, falling back to iconSprite when
		// it has none.
		nodeNameText.text = blocked ? TechTreeSidebar.LOC_UKNOWN_NODE : _myUnlock.displayName;
		icon.sprite = blocked ? lockedSprite : (_myUnlock.sprite != null ? _myUnlock.sprite : iconSprite);
		// The core square is filled in every state but shown only when the unlock is not Active
		// and costs more than zero cores; for example, coresNeeded 0 hides it in every state.
		coreSquare.Set(_myUnlock.coreTypeNeeded, _myUnlock.coresNeeded);
		coreCostCG.SetCGActive(state != TechTreeState.UnlockState.Active && _myUnlock.coresNeeded > 0);
	}

	public void SetSelected(bool selected)
	{
		selectionHighlight.SetCGActive(selected);
	}

	/// <summary>
	/// A click selects the node; holding the press for activateTime activates its unlock.
	/// </summary>
	public override void ProcessInput()
	{
		base.ProcessInput();
		// A fresh left-button press over the node starts the hold timer. A press on an
		// Unaffordable node also raises the parent UI's not-enough-cores notice, but its hold
		// never fills, because filling needs Available.
		if (isMouseOver && Input.GetMouseButtonDown(0))
		{
			mouseDownOn = true;
			mouseDownAt = Time.time;
			if (State == TechTreeState.UnlockState.Unaffordable)
				_myGrid._parentUi.DetectNotEnoughCores();
		}
		// The hold counts only while the press that began on this node is still down and the
		// unlock is Available. isMouseOver is checked only on the press frame, so dragging off the
		// node does not cancel the hold.
		activating = mouseDownOn && Input.GetMouseButton(0) && State == TechTreeState.UnlockState.Available;
		if (!activating)
		{
			// Releasing the button clears mouseDownOn, so a new hold needs a new press over the
			// node. If the button is still down but the state is not Available, the press is kept,
			// and progress later resumes from the original mouseDownAt.
			mouseDownOn = mouseDownOn && Input.GetMouseButton(0);
			activateFill.fillAmount = 0f;
			return;
		}

		// Example: with activateTime 0.5 and 0.25 seconds held, progress is 0.5 and the fill shows
		// fillCurve at 0.5. With activateTime 0, progress is non-finite and never below 1, so the
		// unlock activates on the press frame.
		float progress = (Time.time - mouseDownAt) / activateTime;
		activateFill.color = activateFillColor;
		activateFill.fillAmount = fillCurve.Evaluate(progress);
		if (progress < 1f)
			return;

		// Clearing mouseDownOn keeps a still-held button from activating again on the next frame.
		// HardRefresh then runs regardless of TryActivateUnlock's outcome.
		mouseDownOn = false;
		activating = false;
		activateFill.fillAmount = 0f;
		TechTreeState.Instance.TryActivateUnlock(_myUnlock);
		_myGrid._parentUi.HardRefresh();
	}
}
