/// <summary>
/// An error code enumeration that defines a single value.
/// </summary>
public enum CommonCallableError
{
    Requested_Option_Not_Valid
}
