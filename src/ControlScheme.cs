/// <summary>
/// Two input kinds: mouse with keyboard, or a controller.
/// </summary>
public enum ControlScheme
{
    MouseAndKeyboard,
    Controller
}
