/// <summary>
/// Resource ids of the four research core kinds, found by their asset names (HCD_Cube, ...);
/// -1 when the game data has no such resource.
/// </summary>
public static class CoreResources
{
    public static int HCD => IdOf("HCD_Cube");
    public static int QCD => IdOf("QCD_Cube");
    public static int CCD => IdOf("CCD_Cube");
    public static int HCL => IdOf("HCL_Cube");

    static int IdOf(string name)
    {
        return ResourceInfo.Find(name)?.uniqueID ?? -1;
    }
}
