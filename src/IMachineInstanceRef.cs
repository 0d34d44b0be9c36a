// A reference to a machine instance of some type.
public interface IMachineInstanceRef
{
}
