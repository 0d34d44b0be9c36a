/// <summary>
/// Where controller hotkeys go: the navigation container of the page in use.
/// </summary>
public static class HotkeyManager
{
    public static JoystickNavContainer ActiveControllerNav { get; set; }
}
