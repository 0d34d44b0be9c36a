public interface ITypedMachineList<T>
{
}
