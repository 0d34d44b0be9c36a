/// <summary>
/// The player's movement input actions (Input System action set).
/// </summary>
public class GroundbreakerMovementActions
{
}
