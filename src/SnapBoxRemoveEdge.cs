/// <summary>
/// Picks the box face that SnappingBoxBaker.TrianglesForCollection drops: Left drops the -x face,
/// any other value drops -z.
/// </summary>
public enum SnapBoxRemoveEdge
{
    Left,
    InvertedBack
}
