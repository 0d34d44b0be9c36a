public interface ITypedMachineList<T>
{
    ref T GetInstance(int index);
}
