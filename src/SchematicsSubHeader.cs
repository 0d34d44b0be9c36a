public class SchematicsSubHeader : UniqueIdScriptableObject
{
    public int id => uniqueID;
}
