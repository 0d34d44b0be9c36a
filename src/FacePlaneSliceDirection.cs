/// <summary>
/// Four directions, horizontal and vertical, for slicing a face plane.
/// </summary>
public enum FacePlaneSliceDirection
{
    Right,
    Left,
    Up,
    Down
}
