/// <summary>
/// An empty enumeration; a FaceAxis variable can still hold zero.
/// </summary>
public enum FaceAxis
{
}
