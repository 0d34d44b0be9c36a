using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The toolbar on the HUD: one icon per slot of the player's toolbar.
/// </summary>
public class ToolbarUI : MonoBehaviour
{
	public List<Image> slotIcons = new List<Image>();

	/// <summary>
	/// Shows each slot's resource icon; an empty slot shows none.
	/// </summary>
	public void SetSlots()
	{
		PlayerToolbar toolbar = Player.instance.toolbar;
		for (int i = 0; i < slotIcons.Count; i++)
		{
			ResourceInfo resource = toolbar.GetSlot(i).resource;
			slotIcons[i].sprite = resource != null ? resource.Icon : null;
		}
	}
}
