/// <summary>
/// A CarouselMenu subclass that adds no members of its own.
/// </summary>
public class TeleporterUI : CarouselMenu
{
}
