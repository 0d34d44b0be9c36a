using System;
using System.Collections.Generic;
using UnityEngine;

// Data asset of the terrain manipulator: which resource unlocks each mode, and how much harder
// each hardness step makes a voxel to dig.
public class BaseTerrainManipulatorData : ScriptableObject
{
    [Serializable]
    public class MaterialUpgrade
    {
        public TerrainManipulator.Mode type;

        public ResourceInfo resource;
    }

    // A size option and the resource that unlocks it.
    [Serializable]
    public class SizeResource
    {
        public NamedSprite namedSprite;

        public Vector3Int dimension;

        public ResourceInfo resource;
    }

    public static BaseTerrainManipulatorData instance;

    public List<MaterialUpgrade> terrainMaterialUpgrades = new List<MaterialUpgrade>();

    public float voxelHardnessScalarBase;

    public void OnEnable()
    {
        instance = this;
    }

    // The resource that unlocks this size of this mode: the size's own resource when the shared
    // size list has one, else the mode's upgrade resource.
    public static ResourceInfo GetResourceInfo(TerrainManipulator.Mode mode, NamedSprite namedSprite)
    {
        if (namedSprite != null)
        {
            foreach (var size in Statics.TerrainManipulatorResources)
            {
                if (size.namedSprite != null && size.namedSprite.id == namedSprite.id && size.resource != null)
                    return size.resource;
            }
        }

        if (instance == null)
            return null;

        foreach (var upgrade in instance.terrainMaterialUpgrades)
        {
            if (upgrade.type == mode)
                return upgrade.resource;
        }

        return null;
    }
}
