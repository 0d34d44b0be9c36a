// The game's input settings.
public static class MyInput
{
    public static float mouseSensitivity = 1f;

    public static float GetMouseSensitivity()
    {
        return mouseSensitivity;
    }
}
