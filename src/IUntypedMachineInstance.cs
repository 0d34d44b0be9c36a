/// <summary>
/// Any machine instance struct, seen without its type (boxed).
/// </summary>
public interface IUntypedMachineInstance
{
}
