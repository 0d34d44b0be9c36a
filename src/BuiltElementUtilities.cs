// Element query helpers.
public static class BuiltElementUtilities
{
    // Queries filter elements by kind name.
    public static string GetFilterFromName(string name)
    {
        return name;
    }
}
