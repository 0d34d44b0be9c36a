// The banks built elements are kept in.
public enum BuiltElementHierarchyBank
{
    Bank0,
    Bank1,
    Bank2,
    Bank3,
}
