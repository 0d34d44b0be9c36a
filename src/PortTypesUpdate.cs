/// <summary>
/// An enum that names no values, so any value of it is unnamed.
/// </summary>
public enum PortTypesUpdate
{
}
