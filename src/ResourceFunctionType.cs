/// <summary>
/// A resource's function kind: None, which is the default, or PowerConnect.
/// </summary>
public enum ResourceFunctionType
{
    None,
    PowerConnect
}
