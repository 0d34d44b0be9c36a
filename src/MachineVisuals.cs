using UnityEngine;

/// <summary>
/// The prefab object that shows one machine of a type drawn with prefab instances. SetData hands
/// it the machine it shows; ClearData takes it back when the prefab returns to the pool.
/// </summary>
public class MachineVisuals<T, V> : MonoBehaviour
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
    static int nextUniqueID;

    public MachineTypeEnum typeEnum;
    public bool isPreWarming;
    public int uniqueID = ++nextUniqueID;
    public T instance;
    public V definition;
    public bool hasData;

    public virtual void SetData(T inst, V def, StreamedMachineData<T, V> visData)
    {
        instance = inst;
        definition = def;
        typeEnum = def.typeIndex;
        hasData = true;
    }

    public virtual void ClearData(ref T inst, V def, StreamedMachineData<T, V> visData)
    {
        instance = default;
        hasData = false;
    }
}
