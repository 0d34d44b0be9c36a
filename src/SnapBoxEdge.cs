/// <summary>
/// The box edge a ramp removes; the name lists the sides that meet at that edge.
/// </summary>
public enum SnapBoxEdge
{
    None,
    MinYBackMinZ,
    MinYMinZBack,
    MinYMinZ,
    MaxYMaxZMinX
}
