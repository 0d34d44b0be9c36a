/// <summary>
/// One slot of a machine list, handed out as a streamed machine.
/// </summary>
public class ConcreteStreamedMachine<T, V> : StreamedMachineInstance, ITypedStreamedMachineInstance<T, V>
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
    public MachineInstanceList<T, V> list;
    public int index;

    public ConcreteStreamedMachine(MachineInstanceList<T, V> list, int index) : base(list.GetIndex(index).myCommon.myGenericRef)
    {
        this.list = list;
        this.index = index;
    }
}
