using UnityEngine;

/// <summary>
/// The carousel's menus, looked up by name.
/// </summary>
public class CarouselDatabase : MonoBehaviour
{
	public static CarouselDatabase instance;

	public void Awake()
	{
		instance = this;
	}

	public UIMenu GetMenu(string menuName)
	{
		return UIManager.instance.carouselMenus.Find(m => m.menuName == menuName);
	}
}
