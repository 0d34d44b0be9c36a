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
        DataBankMenu,
        InventoryCraftingMenu,
        JournalMenu,
        LogMenu,
        MapMenu,
        ResearchMenu,
    }

    // How many times each menu has been opened, by (int)QuestMenus.
    public static MenuCounts assoc = new MenuCounts();

    public class MenuCounts
    {
        public int[] number = new int[System.Enum.GetValues(typeof(QuestMenus)).Length];
    }

    public static bool isAnyMenuOpen()
    {
        return UIManager.instance != null && UIManager.instance.anyMenuOpen;
    }

    // A menu opened: it is counted for its quest kind and the quest system is told. Menus no quest
    // asks about are left out.
    public static void OnMenuOpened(UIMenu menu)
    {
        QuestMenus kind;
        if (menu is PowerMenu) kind = QuestMenus.Power;
        else if (menu is TechTreeUI) kind = QuestMenus.ResearchMenu;
        else if (menu is InventoryAndCraftingUI) kind = QuestMenus.InventoryCraftingMenu;
        else if (menu is DatabankUI) kind = QuestMenus.DataBankMenu;
        else if (menu is JournalUI) kind = QuestMenus.JournalMenu;
        else if (menu is LogUI) kind = QuestMenus.LogMenu;
        else if (menu is MapMenuUI) kind = QuestMenus.MapMenu;
        else return;

        assoc.number[(int)kind]++;
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        if (questSystem != null)
            questSystem.OnOpenMenu(kind);
    }

    public static QuestStatusAction instance;

    // When set, a highlighted quest with no target points at the first menu not opened yet.
    public static bool shouldOpenMenu;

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
