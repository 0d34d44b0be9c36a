/// <summary>
/// Returns instances by ref, so callers can edit them in place.
/// </summary>
public interface ITypedMachineList<T>
{
    ref T GetIndex(int index);
}
