using System;

// GPU-instancing settings of one prefab part (a serialized holder).
[Serializable]
public class GpuiPrefabSettings
{
}
