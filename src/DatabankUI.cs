/// <summary>
/// A carousel menu that adds nothing to CarouselMenu's behaviour.
/// </summary>
public class DatabankUI : CarouselMenu
{
}
