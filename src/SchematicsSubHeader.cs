/// <summary>
/// Another unique-id asset that adds nothing to its base class.
/// </summary>
public class SchematicsSubHeader : UniqueIdScriptableObject
{
}
