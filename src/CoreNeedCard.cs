/*
 * A card showing a research core's colour and counts. SetCoreColor leaves exactly one of six
 * colour groups visible, while the count methods write the available amount alone or as available
 * over total, colouring the amount red where the rules call for it.
 */
using UnityEngine;
using TMPro;

public class CoreNeedCard : MonoBehaviour
{
	// REFERENCES

	[SerializeField] CanvasGroup redCore;
	[SerializeField] CanvasGroup blueCore;
	[SerializeField] CanvasGroup greenCore;
	[SerializeField] CanvasGroup magentaCore;
	[SerializeField] CanvasGroup lemonCore;
	[SerializeField] CanvasGroup ultravioletCore;

	[Space(10)]
	[SerializeField] TextMeshProUGUI amountText;
	[Space(10)]
	[SerializeField] TextMeshProUGUI totalText;
	
	// COLORS

	[Header("Colors")]
	[SerializeField] Color defaultTextColor;
	[SerializeField] Color negativeTextColor;

	public void SetXAmount(ResearchCoreDefinition.CoreType type, int availableCores)
	{
		amountText.text = availableCores.ToStringAccountForOverflow();
	}

	public void SetAvailableOutOfTotal(ResearchCoreDefinition.CoreType type, int availableCores, int totalCores, bool redNegativeColor = false)
	{
		amountText.text = availableCores.ToStringAccountForOverflow(true);
		totalText.text = totalCores.ToStringAccountForOverflow();

		// If not researched yet
		if (totalCores == 0) amountText.color = negativeTextColor;
		else amountText.color = availableCores >= 0 || !redNegativeColor ? defaultTextColor : negativeTextColor;
	}

	/// <summary>
	/// Every group is hidden first, so one of the six listed types leaves exactly one visible, and
	/// any other type leaves all of them hidden.
	/// </summary>
	public void SetCoreColor(ResearchCoreDefinition.CoreType type)
	{
		redCore.SetCGActive(false);
		blueCore.SetCGActive(false);
		greenCore.SetCGActive(false);
		magentaCore.SetCGActive(false);
		lemonCore.SetCGActive(false);
		ultravioletCore.SetCGActive(false);

		switch (type)
		{
			case ResearchCoreDefinition.CoreType.Red:
				redCore.SetCGActive(true);
				break;
			case ResearchCoreDefinition.CoreType.Blue:
				blueCore.SetCGActive(true);
				break;
			case ResearchCoreDefinition.CoreType.Green:
				greenCore.SetCGActive(true);
				break;
			case ResearchCoreDefinition.CoreType.Magenta:
				magentaCore.SetCGActive(true);
				break;
			case ResearchCoreDefinition.CoreType.Lemon:
				lemonCore.SetCGActive(true);
				break;
			case ResearchCoreDefinition.CoreType.Ultraviolet:
				ultravioletCore.SetCGActive(true);
				break;
		}
	}
}
