using UnityEngine;

// The HUD's quest-status panel: the toolbar menus a quest can ask the player to open.
public class QuestStatusAction : MonoBehaviour
{
    public enum QuestMenus
    {
        Power,
        Research,
        Production,
        Inventory,
        Drone,
    }

    public static QuestStatusAction instance;

    // When set, a highlighted quest with no target points at the first menu not opened yet.
    public static bool shouldOppenuh;

    public CarouselMenu _powerPanel;
    public CarouselMenu _researchPanel;
    public CarouselMenu _productionPanel;
    public CarouselMenu _inventoryPanel;
    public CarouselMenu _dronePanel;

    public void Awake()
    {
        instance = this;
    }
}
