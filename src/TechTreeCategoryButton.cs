using TMPro;
using UnityEngine;

// A tab of the tech tree that selects one category.
public class TechTreeCategoryButton : MouseInteraction
{
	public Unlock.TechCategory category;

	public TextMeshProUGUI label;

	public CanvasGroup selectedHighlight;
}
