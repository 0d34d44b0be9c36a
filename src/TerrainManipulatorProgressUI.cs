using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Heat and coolant gauge for the Terrain Manipulator.
/// </summary>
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

	/// <summary>
	/// Resource info kept for the Terrain Manipulator.
	/// </summary>
	[SerializeField]
	public ResourceInfo terrainManipulatorInfo;

	public TerrainManipulator terrainManipulator;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LateUpdate()
	{
	}
}
