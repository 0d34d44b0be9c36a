/// <summary>
/// Extension clamp: below min gives min, above max gives max.
/// </summary>
public static class IntExtensions
{
    public static int Clamp(this int value, int min, int max)
    {
        return value < min ? min : (value > max ? max : value);
    }
}
