using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI element the mouse can point at and click. isMouseOver is set by the pointer (or by an
/// owner that tests the cursor against a rect); ProcessInput, run by the owning menu each frame,
/// turns a left press over it into OnClick.
/// </summary>
public class MouseInteraction : MonoBehaviour
{
	public Action OnClick;

	public bool isMouseOver;

	// For slots of a grid: their grid, whether selected or highlighted, and the mouse entering.
	[NonSerialized]
	public BaseResourceGridUI parentGrid;
	public bool selected;
	public bool highlight;
	public Action onMouseover;

	public RectTransform rect => GetComponent<RectTransform>();

	// The pointer entering and leaving, as the event system reports it.
	public void OnPointerEnter(PointerEventData eventData)
	{
		isMouseOver = true;
		onMouseover?.Invoke();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isMouseOver = false;
	}

	public virtual void ProcessInput()
	{
		if (isMouseOver && Input.GetMouseButtonDown(0))
			OnClick?.Invoke();
	}
}
