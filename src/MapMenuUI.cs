/// <summary>
/// A carousel menu that adds no members to CarouselMenu.
/// </summary>
public class MapMenuUI : CarouselMenu
{
}
