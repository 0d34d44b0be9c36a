public class SchematicsHeader : UniqueIdScriptableObject
{
    public int id => uniqueID;
}
