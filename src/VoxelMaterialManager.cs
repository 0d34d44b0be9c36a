using UnityEngine;

// The terrain's voxel materials, indexed by the voxel value stored in the terrain map.
public class VoxelMaterialManager : MonoBehaviour
{
    public class Minability
    {
        // How far a voxel of this material looks broken before any digging, in percent.
        public float effectivePercent;
    }

    public class FullVoxelInfo
    {
        public VoxelMaterial material;

        public Minability minability;
    }

    public static VoxelMaterialManager main { get; private set; }

    public VoxelMaterial[] info = new VoxelMaterial[0];

    // Per material, like info.
    public float[] minabilityPercents = new float[0];

    public void Awake()
    {
        main = this;
    }

    // The material and minability of the voxel at coord in the map.
    public static FullVoxelInfo GetFullInfoByCoord(Vector3Int coord, TerrainMap map)
    {
        var voxel = map.GetVoxel(coord);
        var result = new FullVoxelInfo { minability = new Minability() };

        if (main != null && voxel < main.info.Length)
            result.material = main.info[voxel];

        if (main != null && voxel < main.minabilityPercents.Length)
            result.minability.effectivePercent = main.minabilityPercents[voxel];

        return result;
    }
}
