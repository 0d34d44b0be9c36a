// Text shown for an unset asset reference.
public static class NullUtil
{
    public const string UnityNullString = "null";
}
