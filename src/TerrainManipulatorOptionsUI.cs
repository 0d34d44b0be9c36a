using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Radial menu for picking a Terrain Manipulator mode.
/// </summary>
public class TerrainManipulatorOptionsUI : UIMenu
{
	[SerializeField]
	public Image selectedImg;

	[SerializeField]
	public TMPro.TextMeshProUGUI selectedName;

	[SerializeField]
	public RectTransform buttonParent;

	[SerializeField]
	public RadialMenuButtonUI radialButtonPrefab;

	[Space(10f)]
	[SerializeField]
	public List<MenuOption> menuOptions;

	/// <summary>
	/// The field is readonly, so the list reference never changes. Its contents can still be
	/// cleared and refilled.
	/// </summary>
	public readonly List<MenuOption> validMenuOptions = new List<MenuOption>();

	public List<RadialMenuButtonUI> radialButtons;

	/// <summary>
	/// Stick input magnitude needed before the radial selection responds.
	/// </summary>
	public float joystickThreshold;

	/// <summary>
	/// Index of the current choice among the options.
	/// </summary>
	public int selectedIndex;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Start()
	{
		// One button per option; HardRefresh shows those of the unlocked modes.
		radialButtons = new List<RadialMenuButtonUI>();
		foreach (MenuOption option in menuOptions)
		{
			radialButtons.Add(Instantiate(radialButtonPrefab, buttonParent));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open()
	{
		OpenMenuUI();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
		CloseMenuUI();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnOpen()
	{
		HardRefresh();
	}

	/// <summary>
	/// Closing picks the selected mode on the terrain manipulator in hand.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnClose(bool closeCarouselUI = true)
	{
		TerrainManipulator terrainManipulator = ActiveEquipment.GetEquipment<TerrainManipulator>();
		if (terrainManipulator != null && selectedIndex < validMenuOptions.Count)
		{
			terrainManipulator.SetCurrentMode(validMenuOptions[selectedIndex].mode);
		}
	}

	/// <summary>
	/// While open, the stick selects the option in its direction, clockwise from up, once past the
	/// threshold.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		Vector2 stick = new Vector2(redInput.LeftStickX, redInput.LeftStickY);
		if (!menuOpen || stick.magnitude <= joystickThreshold || validMenuOptions.Count == 0)
		{
			return;
		}
		float angle = (Mathf.Atan2(stick.x, stick.y) * Mathf.Rad2Deg + 360f) % 360f;
		selectedIndex = Mathf.RoundToInt(angle / (360f / validMenuOptions.Count)) % validMenuOptions.Count;
		SoftRefresh();
	}

	/// <summary>
	/// Shows the selected option's icon and name and lights its button.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		if (selectedIndex < validMenuOptions.Count)
		{
			selectedImg.sprite = validMenuOptions[selectedIndex].namedSprite.sprite;
			selectedName.text = validMenuOptions[selectedIndex].mode.ToString();
		}
		for (int i = 0; i < radialButtons.Count; i++)
		{
			radialButtons[i].highlight.enabled = i == selectedIndex;
		}
	}

	/// <summary>
	/// Lists the options of the unlocked modes on the buttons, selects the current mode and hides
	/// the buttons left over.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void HardRefresh()
	{
		validMenuOptions.Clear();
		validMenuOptions.AddRange(menuOptions.FindAll(option => TerrainManipulator.IsModeUnlocked(option.mode)));

		TerrainManipulator terrainManipulator = ActiveEquipment.GetEquipment<TerrainManipulator>();
		selectedIndex = terrainManipulator != null ? Math.Max(0, validMenuOptions.FindIndex(option => option.mode == terrainManipulator.currentMode)) : 0;

		for (int i = 0; i < radialButtons.Count; i++)
		{
			radialButtons[i].gameObject.SetActive(i < validMenuOptions.Count);
			if (i < validMenuOptions.Count)
			{
				radialButtons[i].icon.sprite = validMenuOptions[i].namedSprite.sprite;
			}
		}
		SoftRefresh();
	}

	[Serializable]
	public class MenuOption
	{
		public TerrainManipulator.Mode mode;

		public NamedSprite namedSprite;
	}
}
