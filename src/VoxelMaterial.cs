using UnityEngine;

/// <summary>
/// A kind of terrain voxel (rock, ore, ...).
/// </summary>
public class VoxelMaterial : UniqueIdScriptableObject
{
    // How the material shows when dug with the shovel.
    [System.Serializable]
    public class ShovelSelection
    {
        public Color minimapColor;
    }

    public ShovelSelection shovelSelection;

    // The name the quest labels show.
    public string displayName => name;
}
