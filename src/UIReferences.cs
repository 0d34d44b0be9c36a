using UnityEngine;

/// <summary>
/// Scene references to the HUD pieces other UI code reaches; they are handed to the UIManager
/// when the scene starts.
/// </summary>
public class UIReferences : MonoBehaviour
{
	public static UIReferences instance;

	public PauseMenu _pauseMenu;
	public CrosshairUI crosshairUI;
	public CarouselUI CarouselUI;
	public RectTransform carouselTopLevelRect;
	public ToolbarUI toolbarUI;
	public UtilitiesUI UtilitiesUI;
	public CompassUI compassUI;
	public Techtonica.UI.VariantsUI variantsUI;

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		UIManager manager = UIManager.instance;
		manager.pauseMenu = _pauseMenu;
		manager.toolbarUI = toolbarUI;
		manager.compassUI = compassUI;
		manager.variantsUI = variantsUI;
		manager.RegisterCarouselHeader(CarouselUI, carouselTopLevelRect);
	}
}
