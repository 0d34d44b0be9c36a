using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Fox.Flow;
using UnityEngine;
using UnityEngine.Events;
using Voxeland5;
using Xunit;
using Mode = TerrainManipulator.Mode;

// The terrain manipulator (on/off, modes, sizes, heat); tunnel mode dig; options menu and
// gauge; low-poly settings of the voxel terrain.
public class TerrainManipulatorTests
{
    readonly GameScene scene = TestScene.Load();

    // The player walks up to 4 short of the ground's face.
    public TerrainManipulatorTests()
    {
        scene.player.transform.position = new Vector3(0f, 0f, 200f);
    }

    MoleMiningLaser tool => (MoleMiningLaser)scene.player.equipment.current;

    Voxeland terrain => tool.terrainMap.voxeland;

    static Rewired.Player input => Rewired.ReInput.players.GetPlayer(0);

    static void Step(float dt = 0.1f) => EngineLoop.Step(dt);

    // Solid voxels of the start's ground.
    int Solid()
    {
        var count = 0;
        for (var x = TerrainTool.GroundMin.x; x <= TerrainTool.GroundMax.x; x++)
            for (var y = TerrainTool.GroundMin.y - 4; y <= TerrainTool.GroundMax.y; y++)
                for (var z = TerrainTool.GroundMin.z - 4; z <= TerrainTool.GroundMax.z; z++)
                    if (terrain.GetBlock(new Vector3Int(x, y, z)) != 0)
                        count++;
        return count;
    }

    static void PressKey(KeyCode key)
    {
        Input.SetKey(key, true);
        Step();
        Input.SetKey(key, false);
    }

    // The tool button with other buttons held in the same frame.
    static void PressWith(params int[] actions)
    {
        input.SetButton(Player.ACTION_EQUIPMENT_ONE, true);
        foreach (var action in actions)
            input.SetButton(action, true);
        Step(0.001f);
        input.SetButton(Player.ACTION_EQUIPMENT_ONE, false);
        foreach (var action in actions)
            input.SetButton(action, false);
    }

    // Frames until the current mode's dig completes (progress back to 0 after rising).
    void DigOnce()
    {
        for (var i = 0; i < 100; i++)
        {
            var before = tool.currentManipulatorMode.currentProgress;
            Step();
            if (before > 0f && tool.currentManipulatorMode.currentProgress == 0f)
                return;
        }
        Assert.Fail("no dig");
    }

    [Fact]
    public void ToolInHandTurnsOnAndDigsInTwoModesAndTwoSizes()
    {
        Assert.Same(scene.player.transform, tool.transform.parent);
        Assert.Same(tool, ActiveEquipment.GetEquipment<TerrainManipulator>());
        var start = Solid();

        // The scene switches it on, as the equipment switch does.
        Assert.True(tool.isOn);
        PressKey(KeyCode.Alpha2);
        Assert.Equal(Mode.Subtract, tool.currentMode);
        Assert.True(tool.isUsing);
        DigOnce();
        // 2x2x2 behind the aimed face at z 204.
        Assert.Equal(start - 8, Solid());
        Assert.Equal(0, terrain.GetBlock(new Vector3Int(0, 1, 204)));
        Assert.Equal(0, terrain.GetBlock(new Vector3Int(-1, 0, 205)));
        Assert.Equal(2, tool.gunAnimator.GetInteger("GearState"));

        // Special with the tool button steps the size: 2x2x2 to 4x4x4.
        PressWith(Player.ACTION_SPECIAL);
        Assert.Equal(new Vector3Int(4, 4, 4), tool.subtractMode.currentDimensions);
        // The gamepad overlay shows the five sizes on its buttons 2 to 6.
        Assert.Equal(Statics.RemoveVoxelIcon_9x9, MapMultiTapControllerInput.Instance.buttons[6].stateData.overlaySprite);
        DigOnce();
        Assert.Equal(start - 8 - 64, Solid());

        // Add stacks the aimed material out of the face now at z 210, towards the player.
        PressKey(KeyCode.Alpha1);
        Assert.Equal(Mode.Add, tool.currentMode);
        DigOnce();
        Assert.Equal(start - 72 + 8, Solid());
        Assert.Equal(1, terrain.GetBlock(new Vector3Int(0, 1, 209)));
        Assert.Equal(80, tool._heatUsed);

        tool.TurnOff();
        Step();
        Assert.False(tool.isUsing);
        Assert.Equal(start - 64, Solid());
    }

    // With one size to choose from, Special keeps it and the frame goes on.
    [Fact]
    public void SpecialWithOneSizeKeepsIt()
    {
        Step();
        tool.SetCurrentMode(Mode.Subtract);
        tool.subtractMode.dimensionsOptions.RemoveAll(option => option.dimensions != new Vector3Int(2, 2, 2));
        Assert.True(Task.Run(() => PressWith(Player.ACTION_SPECIAL)).Wait(5000));
        Assert.Equal(new Vector3Int(2, 2, 2), tool.subtractMode.currentDimensions);
    }

    // The tool's own listeners on the gamepad overlay.
    int Listeners(UnityEventBase e)
    {
        var listeners = (List<System.Delegate>)typeof(UnityEventBase).GetField("m_Listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);
        return listeners.Count(listener => listener.Target == tool);
    }

    // On a gamepad the overlay's buttons and its mode choice reach the tool once, however many
    // frames, refreshes and size and mode changes went by.
    [Fact]
    public void GamepadOverlayReachesTheToolOnce()
    {
        Beam.Utility.Controller.IsController = true;
        try
        {
            Step();
            Step();
            tool.Refresh();
            tool.SetCurrentMode(Mode.Subtract);
            PressWith(Player.ACTION_SPECIAL);
            var overlay = MapMultiTapControllerInput.Instance;
            overlay.onStateChange.Invoke(Mode.Fill);
            Assert.Equal(Mode.Fill, tool.currentMode);
            Assert.Equal(1, Listeners(overlay.buttons[0].onAction));
            Assert.Equal(1, Listeners(overlay.buttons[1].onAction));
            Assert.Equal(1, Listeners(overlay.onStateChange));
        }
        finally
        {
            Beam.Utility.Controller.IsController = false;
        }
    }

    [Fact]
    public void ChangeModeCyclesBothWaysAndSkipsNothingButLockedModes()
    {
        tool.TurnOn();
        PressWith(Player.ACTION_MOLE_CHANGE_MODE);
        Assert.Equal(Mode.Subtract, tool.currentMode);
        PressWith(Player.ACTION_MOLE_CHANGE_MODE, Player.ACTION_MOLE_DOWN_ALTERNATE);
        Assert.Equal(Mode.Add, tool.currentMode);
        // Backward from the first goes round to the last.
        PressWith(Player.ACTION_MOLE_CHANGE_MODE, Player.ACTION_MOLE_DOWN_ALTERNATE);
        Assert.Equal(Mode.SlopedTunnel, tool.currentMode);
        PressWith(Player.ACTION_MOLE_CHANGE_MODE);
        Assert.Equal(Mode.Add, tool.currentMode);

        // Without the tool's resource no mode is unlocked: the keys change nothing.
        Statics.PlayerStats.resources.Clear();
        PressKey(KeyCode.Alpha3);
        Assert.Equal(Mode.Add, tool.currentMode);
    }

    [Fact]
    public void RefreshStepsRoundAndLeavesALockedMode()
    {
        // Refresh goes up to the highest unlocked mode and takes a change-mode press from there,
        // round to the first; in the inventory it keeps the mode and steps on from Add.
        input.SetButton(Player.ACTION_MOLE_CHANGE_MODE, true);
        tool.Refresh();
        Assert.Equal(Mode.Add, tool.currentMode);
        tool._isInventoryMode = true;
        tool.Refresh();
        Assert.Equal(Mode.Subtract, tool.currentMode);
        input.SetButton(Player.ACTION_MOLE_CHANGE_MODE, false);
        tool._isInventoryMode = false;

        // A locked current mode gives way to the one below.
        BaseTerrainManipulatorData.instance.terrainMaterialUpgrades.Find(upgrade => upgrade.type == Mode.SlopedTunnel).resource = null;
        tool._currentMode = Mode.SlopedTunnel;
        tool.Refresh();
        Assert.Equal(Mode.Fill, tool.currentMode);
    }

    // On the wall ahead: flatten fills 4 before it and clears 4 above the aimed row; fill fills the
    // 4 empty of the box round the aimed voxel; the sloped tunnel digs 2 a step for 4 steps.
    [Theory]
    [InlineData(Mode.Flatten, 0, 8)]
    [InlineData(Mode.Fill, 4, 4)]
    [InlineData(Mode.SlopedTunnel, -8, 8)]
    public void OtherModesChangeTheTerrain(Mode mode, int change, int heat)
    {
        var start = Solid();
        tool.TurnOn();
        tool.SetCurrentMode(mode);
        DigOnce();
        Assert.Equal(start + change, Solid());
        Assert.Equal(heat, tool._heatUsed);
    }

    [Fact]
    public void DigTimeGrowsWithHardnessAndIntegrity()
    {
        // 8 voxels: 1.1^8 x 0.01 s per voxel, times 1.5^7.
        var expected = Mathf.Pow(1.5f, 7) * Mathf.Pow(1.1f, 8) * 0.01f;
        Assert.Equal(expected, tool.subtractMode.currentDigDuration, 4);

        var start = Solid();
        tool.TurnOn();
        tool.SetCurrentMode(Mode.Subtract);
        var frames = Mathf.CeilToInt(expected / 0.1f);
        for (var i = 1; i < frames; i++)
            Step();
        Assert.Equal(start, Solid());
        Step();
        Assert.Equal(start - 8, Solid());
    }

    [Fact]
    public void HeatOverheatsTheToolAndCoolantCoolsIt()
    {
        tool.TurnOn();
        tool.SetCurrentMode(Mode.Subtract);
        tool.subtractMode.SetCurrentDimensions(new Vector3Int(4, 4, 4));
        DigOnce();
        DigOnce();
        // 128 heat of 100: the next frame overheats and turns the tool off.
        Step();
        Assert.True(tool.isOverheated);
        Assert.False(tool.isOn);
        Assert.Equal(9, tool.gunAnimator.GetInteger("GearState"));

        // Without coolant the button does nothing; with one it is loaded and heat is gone.
        tool.TurnOn();
        PressWith();
        Assert.True(tool.isOverheated);
        PlayerInventory.Instance.AddResourceToInventory(TestScene.Id("Coolant"), 1);
        PressWith();
        Assert.False(tool.isOverheated);
        Assert.Equal(0, tool._heatUsed);
        Assert.Equal(100, tool._coolantRemaining);
        Assert.Equal(0, Inventory.instance.GetCount(tool.coolantTypes[0]));

        // Turned away from the ground, cooling at 10 steps a second takes a share of the heat per
        // unit of coolant.
        scene.player.transform.rotation = Quaternion.LookRotation(Vector3.back);
        Step(0.001f);
        tool.UseHeat(50);
        Assert.Equal(50, tool._coolantRemaining);
        Step(0.15f);
        Assert.Equal(49, tool._coolantRemaining);
        Assert.Equal(48, tool._heatUsed);
    }

    [Theory]
    [InlineData(11, 50, 10, 45)]
    // The last unit of coolant takes all the heat left, not a division by zero.
    [InlineData(1, 30, 0, 0)]
    public void CooldownStepUsesCoolantAndHeatShare(int coolant, int heat, int coolantAfter, int heatAfter)
    {
        tool._coolantRemaining = coolant;
        tool._heatUsed = heat;
        tool.GradualCooldown(0.11f);
        Assert.Equal(coolantAfter, tool._coolantRemaining);
        Assert.Equal(heatAfter, tool._heatUsed);
    }

    // The aim leaving the ground stops use and runs the mode's stop: the dig starts over, and the
    // tunnel's next box is the one then aimed at.
    [Fact]
    public void StoppingUseStartsTheModeOver()
    {
        tool.SetCurrentMode(Mode.Subtract);
        Step();
        Assert.True(tool.subtractMode.currentProgress > 0f);
        Aim(Vector3.back);
        Assert.False(tool.isUsing);
        Assert.Equal(0f, tool.subtractMode.currentProgress);

        tool.SetCurrentMode(Mode.Tunnel);
        Aim(Vector3.forward);
        Aim(Vector3.back);
        Aim(new Vector3(-1f, 5.6f, 204f) - scene.player.cam.transform.position);
        Assert.Equal(new Vector3Int(-2, 6, 206), tool.tunnelMode.lockedMin);
        Assert.Equal(new Vector3Int(1, 9, 209), tool.tunnelMode.lockedMax);
    }

    void Aim(Vector3 direction)
    {
        scene.player.transform.rotation = Quaternion.LookRotation(direction);
        Step();
    }

    [Fact]
    public void TunnelModeDigsItsBoxOnTheFirstFrameOfUse()
    {
        // No machine takes the dug material; the beam paints what it meets on layer 11.
        tool.currentMachine = null;
        var painted = new GameObject("Painted") { layer = 11 };
        painted.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
        painted.transform.position = new Vector3(0f, 1.6f, 204f);
        var start = Solid();
        tool.TurnOn();
        PressKey(KeyCode.Alpha4);
        var tunnel = tool.tunnelMode;
        Assert.Equal(Mode.Tunnel, tool.currentMode);

        // The 4-block cell box past the aimed point, dug at once; later frames dig nothing more.
        Assert.Equal(new Vector3Int(2, 2, 206), tunnel.lockedMin);
        Assert.Equal(new Vector3Int(5, 5, 209), tunnel.lockedMax);
        Assert.Equal(start - 64, Solid());
        Assert.Equal(0, terrain.GetBlock(new Vector3Int(5, 5, 209)));
        Assert.StartsWith("Tunnel Mode", tunnel.actionUIText);
        Assert.Contains(Unlocks.ExtractMode, PlayerController.main.unlockHandler.unlocked);
        // The painted voxel gets molten rock on its three faces out of the box.
        Assert.Equal(new Vector3Int(0, 1, 204), Assert.Single(tunnel.lastAffectedVoxels));
        Assert.Equal(3, tunnel.surfaceVoxelEffectInstances.Count);
        Step();
        Assert.Equal(start - 64, Solid());
        Assert.Equal(100f - 5f * 0.2f, tool.energy, 3);

        // Out of energy the beam stops.
        tool.energy = 0.1f;
        Step();
        Assert.Equal(0f, tool.energy);
        Assert.False(tunnel.beamLoop.isPlaying);
    }

    // Looking in at height 0.1 the aim stays in the cell's band: a steady aim keeps the box, and a
    // new use from 6 to the left, aimed the same way, digs the box there.
    [Fact]
    public void SteadyTunnelAimKeepsItsBox()
    {
        scene.player.transform.position = new Vector3(0f, -1.5f, 200f);
        var start = Solid();
        tool.SetCurrentMode(Mode.Tunnel);
        Step();
        Step();
        Assert.Equal(9, tool.tunnelMode.numTargetVoxels);
        Aim(Vector3.back);
        scene.player.transform.position = new Vector3(-6f, -1.5f, 200f);
        Aim(Vector3.forward);
        Assert.Equal(start - 128, Solid());
    }

    // Locked to a downward plane 12 below, vertical aim takes the box from the centre of the
    // depth's cell (2, -26, 230) and the aimed cell's centre (2, -2, 206).
    [Fact]
    public void LockedVerticalAimCentresTheDepthCell()
    {
        var tunnel = tool.tunnelMode;
        tool.currentLockMode = TerrainManipulator.AimLockMode.Lock;
        scene.player.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -1f, 1f));
        Step(0.001f);
        tunnel.lockedPlane = Vector3.down;
        tunnel.lockedMin = new Vector3Int(0, -12, 0);
        tunnel.viewportAimPoint = 5f;
        tunnel.GetCenterPoint(out var min, out _);
        Assert.Equal(0.25f, tunnel.viewportAimPoint);
        Assert.Equal(new Vector3Int(4, -28, 436), min);
    }

    [Fact]
    public void OptionsMenuPicksAnUnlockedModeAndGaugeShowsHeat()
    {
        var menu = Object.FindObjectOfType<TerrainManipulatorOptionsUI>();
        var gauge = Object.FindObjectOfType<TerrainManipulatorProgressUI>();
        Step();
        Assert.Equal("0%", gauge.heatPct.text);
        Assert.Equal(0f, gauge.overheatWarning.alpha);

        menu.Open();
        Assert.Equal(6, menu.validMenuOptions.Count);
        Assert.Equal(0, menu.selectedIndex);
        // Stick down: the option half way round, Tunnel.
        input.SetAxis(RewiredConsts.Action.LeftStickY, -1f);
        Step();
        input.SetAxis(RewiredConsts.Action.LeftStickY, 0f);
        Assert.Equal("Tunnel", menu.selectedName.text);
        Assert.True(menu.radialButtons[3].highlight.enabled);
        Assert.False(menu.radialButtons[0].highlight.enabled);
        menu.Close();
        Assert.Equal(Mode.Tunnel, tool.currentMode);

        // A small stick move keeps the choice; locked modes are not offered.
        Statics.PlayerStats.resources.Clear();
        menu.Open();
        input.SetAxis(RewiredConsts.Action.LeftStickX, 0.3f);
        Step();
        input.SetAxis(RewiredConsts.Action.LeftStickX, 0f);
        Assert.Empty(menu.validMenuOptions);
        Assert.False(menu.radialButtons[0].gameObject.activeSelf);
        menu.Close();
        Assert.Equal(Mode.Tunnel, tool.currentMode);

        tool.UseHeat(150);
        tool.HandleOverheat();
        Step();
        Assert.Equal("150%", gauge.heatPct.text);
        Assert.Equal(1f, gauge.overheatWarning.alpha);
    }

    [Fact]
    public void LowPolySettingsAreFoundUnderTheirTerrain()
    {
        var settings = LowPolifyVoxeland.instances[terrain];
        Assert.True(settings.UseLowPolyMesh);
        Assert.Same(terrain, settings._voxeland);
        Assert.Equal(Quaternion.identity, LowPolifyVoxeland.voxelandRotations[terrain]);

        settings.enabled = false;
        Assert.False(LowPolifyVoxeland.instances.ContainsKey(terrain));
    }
}
