/// <summary>
/// A carousel menu type that adds no fields or behaviour of its own.
/// </summary>
public class ProductionTerminalMenu : CarouselMenu
{
}
