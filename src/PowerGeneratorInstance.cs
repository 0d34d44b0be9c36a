using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public struct PowerGeneratorInstance : IMachineInstance<PowerGeneratorInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    // Its grid cell and the water it draws on, as the axle quest conditions read them.
    public int gridIndex;
    public ResourceDependency resDependency;

    // The quest conditions test table entries against null; a stored instance is never null.
    public static bool operator ==(PowerGeneratorInstance a, PowerGeneratorInstance b) => a.Equals(b);
    public static bool operator !=(PowerGeneratorInstance a, PowerGeneratorInstance b) => !a.Equals(b);

    public void CopyFrom(in PowerGeneratorInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
