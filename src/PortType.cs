/// <summary>
/// A port kind; Standard is its only value and its default.
/// </summary>
public enum PortType
{
    Standard
}
