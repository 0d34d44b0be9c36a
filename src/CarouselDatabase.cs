using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The carousel's menus, looked up by name.
/// </summary>
public class CarouselDatabase : MonoBehaviour
{
	public static CarouselDatabase instance;

	public List<UIMenu> menus = new List<UIMenu>();

	public void Awake()
	{
		instance = this;
	}

	public UIMenu GetMenu(string menuName)
	{
		return menus.Find(m => m.menuName == menuName);
	}
}
