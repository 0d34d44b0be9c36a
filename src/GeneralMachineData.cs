using System.Collections.Generic;

// Use records of a machine the terrain manipulator works for: which voxel material, how much
// and when.
public class GeneralMachineData
{
    public struct Usage
    {
        public VoxelMaterial material;

        public int amount;

        public float time;
    }

    public List<Usage> usages = new List<Usage>();

    public void AddUsage(VoxelMaterial material, int amount, float time)
    {
        usages.Add(new Usage { material = material, amount = amount, time = time });
    }
}
