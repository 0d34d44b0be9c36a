using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// A planter or thresher: source is what it works on, nrCollected how much it has yielded.
/// </summary>
[Serializable]
public struct PlanterInstance : IMachineInstance<PlanterInstance>
{
    public CommonMachineInfo commonInfo;
    public int nrCollected;
    public PlantSource source;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    public void CopyFrom(in PlanterInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
        nrCollected = src.nrCollected;
        source = src.source;
    }

    /// <summary>
    /// The resource (id) being grown or threshed, the kind of machine working it, and the data
    /// that came with it.
    /// </summary>
    [Serializable]
    public struct PlantSource
    {
        public int id;
        public MachineTypeEnum currentType;
        public object dataGiven;

        public ResourceInfo GetCurrentResourceInfo()
        {
            return ResourceInfo.TryGet(id, out var info) ? info : null;
        }
    }
}
