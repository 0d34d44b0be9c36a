/*
 * Holds a fill direction and a fill amount from 0 to 1; ExecuteAlways makes it run in edit mode as
 * well as in play mode.
 */
using UnityEngine;

namespace Techtonica.UI;

[ExecuteAlways]
public class UITransformFiller : MonoBehaviour
{
	public enum EFillMethod
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom
	}

	[Tooltip("Fill direction - this will affect the rect transform's Anchors")]
	[SerializeField]
	public EFillMethod _fillMethod;

	[Tooltip("How much to fill by - between 0 and 1")]
	[SerializeField]
	[Range(0f, 1f)]
	public float _fillAmount;
}
