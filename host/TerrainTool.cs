// The start's terrain and terrain manipulator: a block of voxel ground down the player's view, and the
// tool (a child of the player, in hand at the start) with its modes, effects, data and HUD parts,
// with their serialized fields filled as the game's scene and prefabs hold them.
using System.Collections.Generic;
using Fox.Flow;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Voxeland5;

/// <summary>
/// Builds the voxel ground, the terrain manipulator, its data and its HUD in one call. Add needs
/// the player to exist already, because the tool, the controllers and the aim transform all hang
/// off the player.
/// </summary>
public static class TerrainTool
{
    // Solid ground of material 1, 200 along the player's view (+z), out of the way of the start.
    public static readonly Vector3Int GroundMin = new Vector3Int(-8, -4, 204);
    /// <summary>
    /// Each corner of the box differs from GroundMin by 15 on every axis: 7 - (-8), 11 - (-4) and
    /// 219 - 204.
    /// </summary>
    public static readonly Vector3Int GroundMax = new Vector3Int(7, 11, 219);

    /// <summary>
    /// The steps run in order: terrain and materials, then tool data and PlayerStats, then the tool
    /// and its modes, then the held state, then the HUD. The returned manipulator is the same
    /// object that is set as the player's current equipment.
    /// </summary>
    public static MoleMiningLaser Add(GameDefines gd, Player player)
    {
        var terrainObject = new GameObject("Terrain");
        // Fills the box between the two corners with material id 1, which must match rock's
        // position in the material array below.
        terrainObject.AddComponent<Voxeland>().SetBlocks(GroundMin, GroundMax, 1);
        // Kept in map so that the tool's terrainMap refers to this same component.
        var map = terrainObject.AddComponent<TerrainMap>();
        terrainObject.AddComponent<LowPolifyVoxeland>().UseLowPolyMesh = true;
        terrainObject.AddComponent<ExtractModeVolume>();
        // The ground's material (1); voxel 0 is empty.
        var rock = ScriptableObject.CreateInstance<VoxelMaterial>();
        rock.name = "Rock";
        rock.shovelSelection = new VoxelMaterial.ShovelSelection { minimapColor = new Color(0.5f, 0.5f, 0.5f, 1f) };
        // Position in this array is the material id, so rock must sit at index 1 to match the id
        // given to SetBlocks.
        terrainObject.AddComponent<VoxelMaterialManager>().info = new[] { null, rock };

        // Owning the tool unlocks its modes; heat capacity 100.
        var toolResource = gd.resources.Find(r => r.name == "TerrainManipulator");
        // CreateInstance runs OnEnable, which makes this object
        // BaseTerrainManipulatorData.instance for GetResourceInfo.
        var data = ScriptableObject.CreateInstance<BaseTerrainManipulatorData>();
        data.voxelHardnessScalarBase = 1.1f;
        // Adds one upgrade per Mode value, all pointing at the same tool resource. GetResourceInfo
        // therefore finds this resource for any mode whose size has no resource of its own.
        foreach (TerrainManipulator.Mode mode in System.Enum.GetValues(typeof(TerrainManipulator.Mode)))
            data.terrainMaterialUpgrades.Add(new BaseTerrainManipulatorData.MaterialUpgrade { type = mode, resource = toolResource });
        // Replaces any earlier PlayerStats object, so stats and resources set before this call are
        // no longer reachable through Statics.
        Statics.PlayerStats = new PlayerStats();
        Statics.PlayerStats.resources.Add(toolResource);
        Statics.PlayerStats.values[StatType.MoleHeatCapacity] = 100;
        Statics.PlayerStats.values[StatType.Heat_Cooldown_Time_Multi] = 1;
        // A chained assignment, so all five add-icon sizes share one Sprite from a single Icon
        // call; the next line does the same for removal.
        Statics.AddToVoxelIcon_1x4 = Statics.AddToVoxelIcon_4x1 = Statics.AddToVoxelIcon_2x2 = Statics.AddToVoxelIcon_4x4 = Statics.AddToVoxelIcon_9x9 = Icon("AddToVoxel");
        Statics.RemoveVoxelIcon_1x4 = Statics.RemoveVoxelIcon_4x1 = Statics.RemoveVoxelIcon_2x2 = Statics.RemoveVoxelIcon_4x4 = Statics.RemoveVoxelIcon_9x9 = Icon("RemoveVoxel");

        // Both controllers go on the player object itself, not on the tool.
        player.gameObject.AddComponent<MoleController>();
        player.gameObject.AddComponent<PlayerController>();
        // The camera's transform is the aim origin shared by the tool as _look and by every mode
        // as _aimingTransform.
        var look = player.cam.transform;

        // Tool creates a MoleMiningLaser object under the player and sets its _player, so the
        // local position below is relative to the player.
        var tool = WorldTools.Tool<MoleMiningLaser>(player, "TerrainManipulator");
        tool.transform.localPosition = new Vector3(0.3f, 1.2f, 0.5f);
        tool.gunAnimator = tool.gameObject.AddComponent<Animator>();
        // Two gears on their own child transforms, turning about opposite axes (Z and negZ), with
        // 12 and 8 teeth.
        tool.gears = new List<TerrainManipulator.Gear>
        {
            new TerrainManipulator.Gear { transform = WorldTools.Child<Transform>(tool.transform, "GearA"), axis = TerrainManipulator.Gear.Axis.Z, numTeeth = 12 },
            new TerrainManipulator.Gear { transform = WorldTools.Child<Transform>(tool.transform, "GearB"), axis = TerrainManipulator.Gear.Axis.negZ, numTeeth = 8 }
        };
        // The normal cooldown rate is twice the overheated rate: 10 against 5.
        tool.cooldownRate = 10f;
        tool.overheatedCooldownRate = 5f;
        // Find yields null when no Coolant resource exists, and that null is still added to
        // coolantTypes.
        tool.coolantTypes.Add(gd.resources.Find(r => r.name == "Coolant"));
        tool.moleHeldAudio = WorldTools.Child<StudioEventEmitter>(tool.transform, "HeldAudio");
        tool.moleOverheatingAudio = WorldTools.Child<StudioEventEmitter>(tool.transform, "OverheatingAudio");
        tool.firstUse = true;
        tool._look = look;
        tool.terrainMap = map;
        tool.tipPt = WorldTools.Child<Transform>(tool.transform, "Tip");
        // A chained assignment, so the tool starts with full energy: both energy and maxEnergy are
        // 100.
        tool.energy = tool.maxEnergy = 100f;
        tool.fireRate = 1f;
        tool.miningEnergyPerRightClickFrame = 5f;
        tool.miningSpeedPerSecond = 1f;

        var aimTarget = WorldTools.Child<Transform>(tool.transform, "AimTarget");
        // All six modes listed here get the same aim transforms, range, action timing and gear
        // speeds. Flatten, fill and sloped tunnel then get their own sizes below.
        foreach (var mode in new TerrainManipulatorMode[] { tool.addMode, tool.subtractMode, tool.flattenMode, tool.tunnelMode, tool.fillMode, tool.slopedTunnelMode })
        {
            mode._aimingTransform = look;
            mode._aimTarget = aimTarget;
            mode.range = 10;
            mode.basePerVoxelActionDuration = 0.01f;
            mode.logarithmicReductionBase = 1.5f;
            mode.gearIdleSpeed = 10f;
            mode.gearInUseSpeed = 40f;
            mode.gearBaseAcceleration = 20f;
            // Deceleration has the same size as acceleration (20) but a negative sign.
            mode.gearBaseDeceleration = -20f;
        }
        tool.flattenMode._currentDimensions = new Vector3Int(2, 2, 2);
        tool.fillMode._currentDimensions = new Vector3Int(2, 2, 2);
        tool.slopedTunnelMode._currentDimensions = new Vector3Int(2, 1, 4);

        var tunnel = tool.tunnelMode;
        tunnel._currentShape = TerrainManipulator_TunnelMode.Shape.Cube;
        tunnel.lockPlaneConfiguration.updateFocusPoint = true;
        // The beam and black-hole effects are children of tipPt, so they move with the tool's tip.
        tunnel.beamLoop = WorldTools.Child<ParticleSystem>(tool.tipPt, "BeamLoop");
        tunnel.beamBezier = tunnel.beamLoop.gameObject.AddComponent<BezierLine>();
        // Only handles[1] is set; handles[0] keeps Vector3.zero from the new array.
        tunnel.beamBezier.handles[1] = Vector3.forward;
        tunnel.blackHoleLoop = WorldTools.Child<ParticleSystem>(tool.tipPt, "BlackHoleLoop");
        tunnel.blackHoleOnDestroy = WorldTools.Child<ParticleSystem>(tool.tipPt, "BlackHoleOnDestroy");
        tunnel.blackHoleTarget = tool.tipPt;
        tunnel.blackHoleAudio = WorldTools.Child<StudioEventEmitter>(tool.tipPt, "BlackHoleAudio");
        // The molten rock drawn on each face of a voxel the beam paints.
        var moltenRock = tunnel.moltenRockPrefab = WorldTools.Prefab<RFX1_ParticleGravityPoint>("MoltenRock");
        moltenRock.rb = moltenRock.gameObject.AddComponent<Rigidbody>();
        moltenRock.emitterPoint = WorldTools.Child<Transform>(moltenRock.transform, "Emitter");
        moltenRock.destinationPoint = WorldTools.Child<Transform>(moltenRock.transform, "Destination");
        moltenRock.glowParticle = WorldTools.Child<ParticleSystem>(moltenRock.transform, "Glow");
        moltenRock.swirlParticle = WorldTools.Child<ParticleSystem>(moltenRock.transform, "Swirl");
        moltenRock.rockParticle = WorldTools.Child<ParticleSystem>(moltenRock.transform, "Rock");
        moltenRock.dirtParticle = WorldTools.Child<ParticleSystem>(moltenRock.transform, "Dirt");

        // In hand and switched on, as the equipment switch hands a tool over.
        player.equipment.current = tool;
        // TurnOn runs after current is set, so the tool is already the held equipment when it
        // switches on.
        tool.TurnOn();

        // HUD: the heat and coolant gauge and the mode menu.
        // Inactive while its fields are filled, so that Awake sees them.
        var gauge = WorldTools.Prefab<TerrainManipulatorProgressUI>("TerrainManipulatorProgressUI");
        gauge.fillImage = WorldTools.Child<Image>(gauge.transform, "Fill");
        gauge.fillMask = WorldTools.Child<CanvasGroup>(gauge.transform, "FillMask");
        gauge.mask = gauge.gameObject.AddComponent<CanvasGroup>();
        gauge.heatMask = WorldTools.Child<CanvasGroup>(gauge.transform, "Heat");
        // The text sits under the Heat object, and the coolant parts sit under Coolant, so each
        // group's CanvasGroup also governs them.
        gauge.heatPct = WorldTools.Child<TextMeshProUGUI>(gauge.heatMask.transform, "HeatPct");
        gauge.overheatWarning = WorldTools.Child<CanvasGroup>(gauge.transform, "OverheatWarning");
        gauge.coolantUI = WorldTools.Child<CanvasGroup>(gauge.transform, "Coolant");
        gauge.coolantType = WorldTools.Child<Image>(gauge.coolantUI.transform, "Type");
        gauge.coolantFillBar = WorldTools.Child<Image>(gauge.coolantUI.transform, "FillBar");
        gauge.coolantCount = WorldTools.Child<TextMeshProUGUI>(gauge.coolantUI.transform, "Count");
        // The same resource that unlocks every mode.
        gauge.terrainManipulatorInfo = toolResource;
        // gauge has no parent, so it is a root object, and this activation is what makes it live.
        gauge.gameObject.SetActive(true);

        // Child with a null parent makes a root object for the menu.
        var menu = WorldTools.Child<TerrainManipulatorOptionsUI>(null, "TerrainManipulatorOptionsUI");
        menu.menuCG = menu.gameObject.AddComponent<CanvasGroup>();
        menu.selectedImg = WorldTools.Child<Image>(menu.transform, "Selected");
        menu.selectedName = WorldTools.Child<TextMeshProUGUI>(menu.transform, "SelectedName");
        menu.buttonParent = WorldTools.Child<RectTransform>(menu.transform, "Buttons");
        // The button template is inactive because it comes from Prefab, and its icon and highlight
        // are its children.
        menu.radialButtonPrefab = WorldTools.Prefab<RadialMenuButtonUI>("RadialButton");
        menu.radialButtonPrefab.icon = WorldTools.Child<Image>(menu.radialButtonPrefab.transform, "Icon");
        menu.radialButtonPrefab.highlight = WorldTools.Child<Image>(menu.radialButtonPrefab.transform, "Highlight");
        // Adds one menu option per Mode value, with the mode's name as the id and a new sprite of
        // that name. These sprites are separate objects from those stored on Statics.
        foreach (TerrainManipulator.Mode mode in System.Enum.GetValues(typeof(TerrainManipulator.Mode)))
            menu.menuOptions.Add(new TerrainManipulatorOptionsUI.MenuOption { mode = mode, namedSprite = new NamedSprite { id = mode.ToString(), sprite = Icon(mode.ToString()) } });
        menu.joystickThreshold = 0.5f;
        // Registered only after every menu field is in place.
        UIManager.instance.RegisterSimpleMenu(menu);
        // Returns the same object that is now player.equipment.current.
        return tool;
    }

    /// <summary>
    /// Each call makes a new Sprite named after its argument, with a new texture. Callers that need
    /// one shared sprite assign a single result many times, as the Statics lines do.
    /// </summary>
    static Sprite Icon(string name)
    {
        return new Sprite { name = name, texture = new Texture2D() };
    }
}
