using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu shown as a tab of the carousel UI; _openButton is the toolbar button that opens it.
/// </summary>
public class CarouselMenu : UIMenu
{
    public Button _openButton;
    public Button _xButton;

    [SerializeField] Button firstButton;
    public Button FirstButton { get => firstButton; }

    [SerializeField] bool menuCanPlacePieces;
    public bool MenuCanPlacePieces { get => menuCanPlacePieces; }

    public override void Start()
    {
        UIManager.instance.RegisterCarouselMenu(this);
        UIReferences.instance.CarouselUI.RegisterMenuToList(this, menuName);
        menuCG.SetCGActive(false);
    }

    public virtual void Open()
    {
        OpenMenuUI();
    }

    public virtual void Close(bool closeCarousel = false)
    {
        CloseMenuUI(closeCarousel);
    }

    /// <summary>
    /// The carousel switching to this tab.
    /// </summary>
    public void OpenMenu()
    {
        Open();
    }

    /// <summary>
    /// The carousel switching away from this tab; the carousel itself stays open.
    /// </summary>
    public void CloseMenu()
    {
        Close(closeCarousel: false);
    }

    /// <summary>
    /// Shows the menu again after it was closed, e.g. for a new screen size.
    /// </summary>
    public void ShowMenuUI()
    {
        OpenMenuUI();
    }

    public void Refresh()
    {
        SoftRefresh();
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        CarouselUI carousel = UIReferences.instance.CarouselUI;
        if (closeCarouselUI && carousel.isOpen)
        {
            carousel.CloseCarouselMenu();
        }
    }

    /// <summary>
    /// A tab closes once the carousel showing it has been closed.
    /// </summary>
    public override bool ShouldAutoClose()
    {
        return menuOpen && !UIReferences.instance.CarouselUI.isOpen;
    }

    public virtual bool ShouldGrayOut()
    {
        return false;
    }

    public virtual void OnUpdatePlayerInventory()
    {
        SoftRefresh();
    }
}
