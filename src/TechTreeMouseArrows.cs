/*
 * A MouseInteraction that adds only a serialized highlight CanvasGroup.
 */
using UnityEngine;

public class TechTreeMouseArrows : MouseInteraction
{
	[SerializeField]
	public CanvasGroup highlight;
}
