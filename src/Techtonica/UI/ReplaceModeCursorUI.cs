global using ReplaceOptionsDisplay = Techtonica.UI.ReplaceModeCursorUI;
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

	// The replace tool reaches this HUD as ReplaceOptionsDisplay.Instance.
	public static ReplaceModeCursorUI Instance { get; private set; }

	public void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows the content for the held replace tool's state and the options of its current group:
	/// the selected one marked, the ones the player cannot pick yet locked.
	/// </summary>
	public void RefreshModMenu()
	{
		var tool = ReplaceTool.SelectedInstance;
		var state = tool != null ? tool.State : ReplaceTool.EState.Inactive;
		content.SetActive(state != ReplaceTool.EState.Inactive);
		contentSelectMachine.SetActive(state == ReplaceTool.EState.NotOverMachine);
		contentValidMachine.SetActive(state == ReplaceTool.EState.OverValidMachine_HasReplacements || state == ReplaceTool.EState.Active);
		contentValidMachineNoReplacements.SetActive(state == ReplaceTool.EState.OverValidMachine_NoReplacements);
		contentInvalidMachine.SetActive(state == ReplaceTool.EState.OverNonReplaceableMachine);

		var group = tool != null ? tool.CurrentReplaceGroup : null;
		var options = group != null ? group.Options : new ReplaceGroup.ReplaceOption[0];
		_lastSelectedOptionIndex = group != null ? tool.SelectedReplacementIndex : -1;
		_lastSelectedGroupId = group != null ? group.id : -1;
		menu.SetActive(options.Length > 0);

		foreach (var items in new[] { uiItemsPreview, uiItems })
			for (int i = 0; i < items.Length; i++)
			{
				items[i].gameObject.SetActive(i < options.Length);
				if (i < options.Length)
					items[i].Show(options[i].GetDisplayIcon(), i == _lastSelectedOptionIndex, !group.EligibleIndices.Contains(i));
			}

		if (_lastSelectedOptionIndex != -1)
			labelSelectedOption.text = options[_lastSelectedOptionIndex].GetDisplayName();
	}

	/// <summary>
	/// Shows what the machines turn into and how many; the missing line shows when the inventory
	/// holds fewer of the ingredients that replacing them takes than it needs.
	/// </summary>
	public void UpdateSummary(GenericMachineInstanceRef machine, ReplaceTool.ChangeState state)
	{
		var option = state.OutputOption;
		int needed = 0;
		var missing = option != null ? ReplaceTool.GetMissingIngredients(option, state.OutputCount, out needed) : 0;
		statusPanel.SetActive(option != null);
		contentMissingInInventory.SetActive(option != null && missing > 0);

		if (option == null)
			return;

		statusReplacement.Icon.sprite = option.GetDisplayIcon();
		statusReplacement.CountLabel.text = state.OutputCount.ToString();
		statusReplacement.CountLabel.color = missing > 0 ? _replacementCountErrorColour : Color.white;
		contentMissingLabel.text = string.Format(MISSING_TEXT, missing, needed);
	}

	// A refused press: the message shows in place of the selected option's name.
	public void Error(string message)
	{
		labelSelectedOption.text = message;
	}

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
