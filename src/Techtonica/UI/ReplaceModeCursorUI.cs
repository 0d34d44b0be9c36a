using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Techtonica.UI;

public class ReplaceModeCursorUI : MonoBehaviour
{
	/// <summary>
	/// Composite format string that needs two arguments: string.Format(MISSING_TEXT, 3, 10) gives
	/// "Missing: 3 / 10". Fewer than two arguments throws a FormatException.
	/// </summary>
	public const string MISSING_TEXT = "Missing: {0} / {1}";

	[SerializeField]
	public GameObject header;

	[SerializeField]
	public GameObject content;

	[SerializeField]
	public GameObject contentSelectMachine;

	[SerializeField]
	public GameObject contentValidMachine;

	[SerializeField]
	public GameObject contentValidMachineNoReplacements;

	[SerializeField]
	public GameObject contentInvalidMachine;

	[SerializeField]
	public GameObject contentMissingInInventory;

	[SerializeField]
	public TextMeshProUGUI contentMissingLabel;

	[SerializeField]
	[Header("Replacement Options")]
	public GameObject menu;

	[SerializeField]
	public TextMeshProUGUI labelSelectedOption;

	[Tooltip("Will show the available and selected replace options when the tool is NOT active")]
	[SerializeField]
	public VariantItemUI[] uiItemsPreview;

	[Tooltip("Will show the available and selected replace options when the tool is active")]
	[SerializeField]
	public VariantItemUI[] uiItems;

	[Header("Status Panel")]
	[SerializeField]
	public GameObject statusPanel;

	[SerializeField]
	public StatusPanelUIItem statusReplacement;

	[SerializeField]
	public StatusPanelUIItem[] objectsToReplace;

	public int _lastSelectedOptionIndex;

	public int _lastSelectedGroupId;

	public Color _replacementCountErrorColour;

	/// <summary>
	/// Without [Serializable], Unity would not save or show the fields of statusReplacement and
	/// objectsToReplace in the inspector.
	/// </summary>
	[System.Serializable]
	public struct StatusPanelUIItem
	{
		public GameObject GameObject;

		public Image Icon;

		public TextMeshProUGUI CountLabel;
	}
}
