/// <summary>
/// A carousel menu that adds no members beyond those CarouselMenu provides.
/// </summary>
public class LogUI : CarouselMenu
{
}
