/// <summary>
/// A unique-id asset that adds nothing to its base class.
/// </summary>
public class SchematicsHeader : UniqueIdScriptableObject
{
}
