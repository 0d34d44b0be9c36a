/// <summary>
/// The inventory tab: the player's inventory page, drawn when opened and when the inventory
/// changes, and kept up to date each frame while open.
/// </summary>
public class InventoryAndCraftingUI : CarouselMenu
{
    public InventoryPageUI inventoryPage;

    public PageType curPage;

    /// <summary>
    /// Opens on a page; the width is the machine's grid width for a machine's page.
    /// </summary>
    public void Open(PageType page, int width)
    {
        curPage = page;
        Open();
    }

    public override void OnOpen()
    {
        inventoryPage.Open();
        SoftRefresh();
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        inventoryPage.Close();
        base.OnClose(closeCarouselUI);
    }

    public override void SoftRefresh()
    {
        inventoryPage.inventoryUI.Refresh();
    }

    public override void ProcessInput()
    {
        base.ProcessInput();
        inventoryPage.UpdateInventoryPage();
        inventoryPage.UpdateInspector();
        inventoryPage.UpdateButtonSuggestions();
        inventoryPage.ProcessButtonPresses();
    }
}
