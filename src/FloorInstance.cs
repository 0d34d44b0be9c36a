/*
 * Floor machine instance holding only common machine info, exposed by ref and copied by CopyFrom.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public struct FloorInstance : IMachineInstance<FloorInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    public void CopyFrom(in FloorInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
