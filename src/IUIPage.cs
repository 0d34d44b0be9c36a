/// <summary>
/// A page of a menu. isRightJoystickActive is set while the right stick drives a page's cursor.
/// </summary>
public interface IUIPage
{
    static bool isRightJoystickActive;
}
