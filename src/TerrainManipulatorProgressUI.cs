/*
 * Draws the terrain manipulator's HUD: a panel shown only while one is equipped, with its dig
 * progress, heat percentage, overheat warning and coolant gauge. Each LateUpdate looks the tool up
 * again, so equipping it or putting it away shows or hides the panel on the next frame.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorProgressUI : MonoBehaviour
{
	[SerializeField]
	public Image fillImage;

	[SerializeField]
	public CanvasGroup fillMask;

	[SerializeField]
	public CanvasGroup mask;

	[SerializeField]
	public CanvasGroup heatMask;

	[SerializeField]
	public TMPro.TextMeshProUGUI heatPct;

	[SerializeField]
	public CanvasGroup overheatWarning;

	[SerializeField]
	public CanvasGroup coolantUI;

	[SerializeField]
	public Image coolantType;

	[SerializeField]
	public Image coolantFillBar;

	[SerializeField]
	public TMPro.TextMeshProUGUI coolantCount;

	[SerializeField]
	public ResourceInfo terrainManipulatorInfo;

	public TerrainManipulator terrainManipulator;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		// Hidden until a terrain manipulator is in hand.
		mask.alpha = 0f;
	}

	/// <summary>
	/// Follows the terrain manipulator in hand: its dig progress, heat, overheating and the coolant
	/// loaded (icon, what is left, how many more the player carries).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LateUpdate()
	{
		terrainManipulator = ActiveEquipment.GetEquipment<TerrainManipulator>();
		// The whole HUD is hidden through this group's alpha; the other widgets keep their last
		// values.
		mask.alpha = terrainManipulator != null ? 1f : 0f;
		if (terrainManipulator == null)
		{
			return;
		}

		fillImage.fillAmount = terrainManipulator.currentManipulatorMode.currentProgress;
		fillMask.alpha = terrainManipulator.isUsing ? 1f : 0f;

		// The heat readout appears once any heat has been used.
		heatMask.alpha = terrainManipulator._heatUsed > 0 ? 1f : 0f;
		heatPct.text = terrainManipulator.pctHeatUsed + "%";
		overheatWarning.alpha = terrainManipulator.isOverheated ? 1f : 0f;

		coolantUI.alpha = terrainManipulator._coolantRemaining > 0 ? 1f : 0f;
		coolantFillBar.fillAmount = terrainManipulator.fractionCoolantRemaining;
		// The coolant icon and count are updated only when the selected coolant index is within
		// the list.
		if (terrainManipulator.coolantType < terrainManipulator.coolantTypes.Count)
		{
			ResourceInfo coolant = terrainManipulator.coolantTypes[terrainManipulator.coolantType];
			coolantType.sprite = coolant.Icon;
			// The count is how many of that coolant item the inventory holds.
			coolantCount.text = Inventory.instance.GetCount(coolant.item).ToString();
		}
	}
}
