// FMOD event paths of the HUD's touch buttons.
public static class AudioSystemEntity
{
    public const string EMPTY_BUTTON = "event:/UI/Button/Empty";

    public const string UNPRESS_BUTTON = "event:/UI/Button/Unpress";

    public const string SCANNER_ACTIVE = "event:/Tools/Scanner/Active";

    public const string SCANNER_PROGRESS = "event:/Tools/Scanner/Progress";
}
