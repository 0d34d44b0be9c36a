/*
 * Holds an assembler's common machine info. myCommon returns a ref to that field, so callers
 * change it in place, and CopyFrom copies it from another instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public struct AssemblerInstance : IMachineInstance<AssemblerInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    public void CopyFrom(in AssemblerInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
