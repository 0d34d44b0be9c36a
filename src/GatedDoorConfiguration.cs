public class GatedDoorConfiguration : UniqueIdScriptableObject
{
    public int id => uniqueID;
}
