/*
 * Holds the fields for a variants panel: the auto-hide delay, the labels for the selected name and
 * the locked count, the item slots, the selected index and the time of the last interaction. The
 * panel has no methods of its own, so other code reads and writes these values.
 */
using TMPro;
using UnityEngine;

namespace Techtonica.UI;

public class VariantsUI : MonoBehaviour
{
	[Tooltip("How long after no input has been detected by the player should we auto-hide the variants UI")]
	[SerializeField]
	public float m_timeToAutoHide;

	[Tooltip("Will be updated with the current selected variant's name")]
	[SerializeField]
	public TextMeshProUGUI m_selectedVariantName;

	[Tooltip("Will show the number of scanned variants, or will be hidden if no locked variants exist")]
	[SerializeField]
	public TextMeshProUGUI m_lockedCountLabel;

	[Tooltip("Will get populated with the current object's variants")]
	[SerializeField]
	public VariantItemUI[] m_items;

	public bool bon;

	public int m_frameShown;

	public ProceduralBuilder m_proceduralBuilder;

	public int m_selectedVariantIndex;

	public float m_lastInteractionTime;

	/// <summary>
	/// The object holding the variant items; the UIManager hides it while the game is paused.
	/// </summary>
	public GameObject variantsParent;
}
