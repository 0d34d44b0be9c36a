/// <summary>
/// A fabricator whose item is rolled at random; the scan-all cheat skips it.
/// </summary>
public class FabricatorTechRNA : FabricatorTech
{
}
