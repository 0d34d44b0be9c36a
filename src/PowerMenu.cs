/// <summary>
/// A carousel menu; opening one is counted under the Power quest menu.
/// </summary>
public class PowerMenu : CarouselMenu
{
}
