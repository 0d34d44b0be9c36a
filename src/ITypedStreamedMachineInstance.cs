/// <summary>
/// A streamed machine tied to instance type T, defined by V.
/// </summary>
public interface ITypedStreamedMachineInstance<T, V> : IStreamedMachineInstance
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
}
