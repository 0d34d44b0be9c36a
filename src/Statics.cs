using System.Collections.Generic;
using UnityEngine;

// Game-wide values the tools read: the terrain manipulator's size ids and icons, its shared size
// and coolant lists, and the local player's stats.
public static class Statics
{
    public const string AddToVoxelId_1x4 = "add_1x4";
    public const string AddToVoxelId_4x1 = "add_4x1";
    public const string AddToVoxelId_2x2 = "add_2x2";
    public const string AddToVoxelId_4x4 = "add_4x4";
    public const string AddToVoxelId_9x9 = "add_9x9";

    public const string RemoveVoxelId_1x4 = "remove_1x4";
    public const string RemoveVoxelId_4x1 = "remove_4x1";
    public const string RemoveVoxelId_2x2 = "remove_2x2";
    public const string RemoveVoxelId_4x4 = "remove_4x4";
    public const string RemoveVoxelId_9x9 = "remove_9x9";

    public static Sprite AddToVoxelIcon_1x4;
    public static Sprite AddToVoxelIcon_4x1;
    public static Sprite AddToVoxelIcon_2x2;
    public static Sprite AddToVoxelIcon_4x4;
    public static Sprite AddToVoxelIcon_9x9;

    public static Sprite RemoveVoxelIcon_1x4;
    public static Sprite RemoveVoxelIcon_4x1;
    public static Sprite RemoveVoxelIcon_2x2;
    public static Sprite RemoveVoxelIcon_4x4;
    public static Sprite RemoveVoxelIcon_9x9;

    public static Sprite GenericUnknownItemIcon;

    // Size options shared by the add and subtract modes, each with the resource that unlocks it.
    public static List<BaseTerrainManipulatorData.SizeResource> TerrainManipulatorResources = new List<BaseTerrainManipulatorData.SizeResource>();

    public static List<ResourceInfo> TerrainManipulatorCoolants = new List<ResourceInfo>();

    public static PlayerStats PlayerStats = new PlayerStats();
}
