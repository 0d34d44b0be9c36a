/// <summary>
/// A CarouselMenu subclass that adds no members, so it behaves exactly as its base.
/// </summary>
public class TransitDepotUI : CarouselMenu
{
}
