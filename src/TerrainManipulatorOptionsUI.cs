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
	public readonly List<MenuOption> validMenuOptions;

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
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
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

	[Serializable]
	public class MenuOption
	{
		public TerrainManipulator.Mode mode;

		public NamedSprite namedSprite;
	}
}
