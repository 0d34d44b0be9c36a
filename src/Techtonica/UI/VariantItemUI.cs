/*
 * Sets how one variant slot looks from three inputs. Show sets the icon, turns the selected marks
 * on or off, picks the scale, colours the frame and dims the canvas group when the variant is
 * locked. Each call rewrites every one of these, so the result depends only on the latest
 * arguments.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Techtonica.UI;

public class VariantItemUI : MonoBehaviour
{
	[Tooltip("Main canvas group - will get its alpha set according to whether the variant is locked or not")]
	[SerializeField]
	public CanvasGroup m_canvasGroup;

	[Tooltip("Will get its sprite set to the variant's icon")]
	[SerializeField]
	public Image m_icon;

	[Tooltip("Will get activated when this variant is selected")]
	[SerializeField]
	public GameObject[] m_showWhenSelected;

	[SerializeField]
	[Header("Scale")]
	[Tooltip("Scale of this game object when it's not selected")]
	public Vector3 m_scaleWhenUnselected;

	[Tooltip("Scale of this game object when it is selected")]
	[SerializeField]
	public Vector3 m_scaleWhenSelected;

	[Header("Frame")]
	[Tooltip("Will get its colour set depending on if it's locked/unlocked/selected")]
	[SerializeField]
	public Image m_frame;

	[Tooltip("Frame colour when the variant is locked - not available to the player")]
	[SerializeField]
	public Color m_frameColourLocked;

	[Tooltip("Frame colour when the variant is unlocked by not selected - default colour")]
	[SerializeField]
	public Color m_frameColourUnlocked;

	[Tooltip("Frame colour when the variant is selected by the player")]
	[SerializeField]
	public Color m_frameColourSelected;

	/// <summary>
	/// Range 0 to 1 matches the canvas group's alpha.
	/// </summary>
	[SerializeField]
	[Range(0f, 1f)]
	[Header("Locked Indication")]
	[Tooltip("Alpha of the variant's main Canvas Group when it's locked")]
	public float m_lockedAlpha;

	[Tooltip("Game object to show when the variant is locked (not avaiable to the player)")]
	[SerializeField]
	public GameObject m_showWhenLocked;

	public int bom;

	/// <summary>
	/// Shows a variant: its icon, the selected marks and scale, the frame colour and the locked look.
	/// </summary>
	public void Show(Sprite icon, bool selected, bool locked)
	{
		m_icon.sprite = icon;
		// Every object in the array follows selected; an empty array has nothing to turn on or
		// off.
		foreach (var shown in m_showWhenSelected)
			shown.SetActive(selected);
		// The scale follows selected even when the variant is locked.
		transform.localScale = selected ? m_scaleWhenSelected : m_scaleWhenUnselected;
		// Locked wins over selected: a variant that is both locked and selected gets the locked
		// colour, while its scale and selected marks still follow selected.
		m_frame.color = locked ? m_frameColourLocked : selected ? m_frameColourSelected : m_frameColourUnlocked;
		// An unlocked variant goes back to full alpha 1, which undoes an earlier locked call.
		m_canvasGroup.alpha = locked ? m_lockedAlpha : 1f;
		m_showWhenLocked.SetActive(locked);
	}
}
