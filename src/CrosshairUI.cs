using UnityEngine;

/// <summary>
/// The crosshair; it moves aside while the carousel menus are open.
/// </summary>
public class CrosshairUI : MonoBehaviour
{
	public RectTransform crosshair;

	public Vector2 carouselOpenPosition;

	public void CorrectCrosshairPosition()
	{
		crosshair.anchoredPosition = UIReferences.instance.CarouselUI.isOpen ? carouselOpenPosition : Vector2.zero;
	}
}
