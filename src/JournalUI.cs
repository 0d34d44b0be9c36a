/// <summary>
/// A carousel menu that adds no members of its own to CarouselMenu.
/// </summary>
public class JournalUI : CarouselMenu
{
}
