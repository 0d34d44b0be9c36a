/// <summary>
/// An empty interface, marking types without requiring any members.
/// </summary>
public interface IHologramRenderable
{
}
