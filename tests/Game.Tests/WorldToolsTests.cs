using System.Linq;
using Autonomy.PropStreaming;
using FMODUnity;
using PropStreaming;
using UnityEngine;
using Xunit;
using static TestScene;

// Prop streaming; the scanner; the shovel, stilts, sonar map, resource radar and ore deposit ping;
// the deferred collider component installer.
public class WorldToolsTests
{
    readonly GameScene scene = TestScene.Load();

    Player player => scene.player;

    // Holds the tool in hand, as the equipment does when the player picks it.
    T Equip<T>() where T : Equipment
    {
        var tool = player.GetComponentInChildren<T>();
        player.equipment.current = tool;
        return tool;
    }

    // A press of the tool button.
    static void Press() => TestScene.Press(Player.ACTION_EQUIPMENT_ONE);

    // Turns the player to look along direction; a frame lets the look detector see what is there.
    void Look(Vector3 direction)
    {
        player.transform.rotation = Quaternion.LookRotation(direction);
        Step();
    }

    static Vector3[] PlacedFrobs => PropManager.instance.frobManager.boxFrobPool.Where(f => f.gameObject.activeSelf).Select(f => f.transform.position).OrderBy(p => p.x).ToArray();

    [Fact]
    public void MovingBetweenChunksLoadsNearPropsAndUnloadsFarOnes()
    {
        var props = PropManager.instance;
        Assert.Equal(3, props.GetNumTypes());
        Assert.Equal(new[] { new Vector3(-10f, 1.5f, 0f), new Vector3(10f, 1.5f, 0f), new Vector3(20f, 0f, -30f) }, PlacedFrobs);
        // The two ore veins near the start hum; the crate has no sound.
        Assert.Equal(2, props.audioSourceManager.audioSourceInstanceLookup.Count);
        Assert.DoesNotContain(PropManager.GetChunkIndex(new Vector3(300f, 0f, 0f)), props.frobManager.loadedChunks);

        player.transform.position = new Vector3(300f, 0f, 0f);
        Step();
        Assert.Equal(new[] { new Vector3(300f, 1.5f, 0f), new Vector3(310f, 0f, 20f) }, PlacedFrobs);
        Assert.Single(props.audioSourceManager.audioSourceInstanceLookup);
        Assert.DoesNotContain(PropManager.GetChunkIndex(Vector3.zero), props.frobManager.loadedChunks);
        // Released volumes go back to the pool and are reused.
        Assert.Equal(4, props.frobManager.boxFrobPool.Length);

        player.transform.position = Vector3.zero;
        Step();
        Assert.Equal(3, PlacedFrobs.Length);
    }

    [Fact]
    public void ScannerScansTwoPropsWithTheHudText()
    {
        var scanner = Equip<Scanner>();
        scanner.TurnOn();
        Look(Vector3.right);
        // Two frames of the press count too: (2 / 60 + 1) s of the copper vein's 2 s.
        Press();
        Assert.True(scanner.isUsing);
        Step(1f);
        Assert.Equal("Copper Vein : 51%", scanner.progressText.text);
        Assert.Equal(1f, scanner.mask.alpha);
        Step(1f);
        Assert.Equal("Copper Vein : 100%", scanner.progressText.text);
        Assert.True(ECProgress.HasScanned(scanner.targetScannable));

        Look(Vector3.left);
        Step(2f);
        Assert.Equal("Iron Vein : 50%", scanner.progressText.text);
        Assert.Equal(0.5f, scanner.fillBar.fillAmount, 3);
        Assert.True(scanner.scannerProgress.IsPlaying());
        Step(2f);
        Assert.True(ECProgress.HasScanned(scanner.targetScannable));

        // Looking away fades the HUD out and stops the progress sound.
        Look(Vector3.forward);
        Step(0.25f);
        Assert.Null(scanner.targetScannable);
        Assert.Equal(0f, scanner.mask.alpha);
        Assert.Equal(0f, scanner.fillBar.fillAmount);
        Assert.False(scanner.scannerProgress.IsPlaying());
    }

    [Fact]
    public void ScannerNeedsAScannablePropInRangeAndItsButton()
    {
        var scanner = Equip<Scanner>();
        scanner.TurnOn();
        Look(Vector3.right);
        Step(1f);
        // Not pressed: nothing is scanned.
        Assert.Null(scanner.targetScannable);

        Press();
        Assert.NotNull(scanner.targetScannable);
        Press();
        Assert.False(scanner.isUsing);
        Assert.Equal("", scanner.progressText.text);

        // The crate has a volume but nothing to scan; a vein out of range is not found.
        Assert.True(Physics.Raycast(new Vector3(20f, 0.5f, 0f), Vector3.back, out var crate));
        LookDetector.Hit = crate;
        Assert.True(InstanceHandleUtility.TryGetAsInstanceSegment(crate.collider).isValid);
        Assert.False(scanner.CheckForScannable(out _, out _));
        scanner._range = 5f;
        Look(Vector3.right);
        Assert.False(scanner.CheckForScannable(out _, out _));

        scanner.TurnOff();
        Assert.False(scanner.isActive);
    }

    // In bypass mode the target counts once its ore group is scanned, not while it is scanning.
    [Fact]
    public void BypassScanCountsTheScannedOreGroup()
    {
        var scanner = Equip<Scanner>();
        scanner.TurnOn();
        ECProgress.IsScannedBypass = true;
        try
        {
            Look(Vector3.right);
            Press();
            Step(1f);
            Assert.False(scanner.hasScannableTarget);
            Step(1f);
            Assert.True(scanner.hasScannableTarget);
        }
        finally
        {
            ECProgress.IsScannedBypass = false;
        }
    }

    [Fact]
    public void StiltsRaiseAndLowerThePlayerOnlyWithTheItem()
    {
        var stilts = Equip<Stilts>();
        Press();
        Assert.False(stilts.active);
        Assert.Equal(0f, player.stiltHeight);

        scene.Type("add Stilts 1");
        Press();
        Assert.True(stilts.active);
        Assert.Equal(2f, player.stiltHeight);
        Press();
        Assert.Equal(0f, player.stiltHeight);
    }

    [Fact]
    public void ShovelSwingAndImpactPlayTheirEffects()
    {
        var shovel = Equip<Shovel>();
        shovel.mode = 3;
        Press();
        Assert.Equal(3, shovel.controller.currentMode);

        // Swung at empty air, nothing is hit.
        RuntimeManager.PlayedOneShots.Clear();
        shovel.OnSwing();
        Assert.Equal(Equipment.SWING_EVENT, RuntimeManager.PlayedOneShots.Last());
        Assert.Null(shovel.physicsDigger.shovelHit.material);

        // Swung at the ground 2 ahead: the hit is where the view meets its face, of its material.
        player.transform.position = new Vector3(0f, 0f, 202f);
        Look(Vector3.forward);
        shovel.OnSwing();
        var hit = shovel.physicsDigger.shovelHit;
        Assert.Equal("Rock", hit.material.name);
        Assert.True(Vector3.Distance(new Vector3(0f, 1.6f, 204f), hit.point) < 1e-4f);
        Assert.True(Vector3.Distance(Vector3.back, hit.triangle.BuildPlane().up) < 1e-4f);
        shovel.OnImpact();
        Assert.False(player.fireFx.rubbleImpactParticles.isPlaying);
        Step();
        Assert.Equal(Equipment.IMPACT_SOUND, RuntimeManager.PlayedOneShots.Last());
        Assert.True(player.fireFx.rubbleImpactParticles.isPlaying);
        Assert.Equal(hit.point, player.fireFx.rubbleImpactParticles.transform.position);
        Assert.True(player.fireFx.dirtTopParticles.isPlaying);

        // With a load the swing sounds of dirt and no rubble bursts.
        shovel.currentLoad = hit.material;
        player.fireFx.rubbleImpactParticles.Stop();
        shovel.OnSwing();
        Assert.Equal(Equipment.SWING_EVENT_DIRT, RuntimeManager.PlayedOneShots.Last());
        shovel.OnImpact();
        Step();
        Assert.False(player.fireFx.rubbleImpactParticles.isPlaying);
    }

    [Theory]
    [InlineData("SonarMap")]
    [InlineData("ResourceRadar")]
    public void MapAndRadarFaceWhereThePlayerFaces(string toolName)
    {
        var tool = player.transform.FindChildRecursive(toolName).GetComponent<Equipment>();
        player.equipment.current = tool;
        tool.transform.localRotation = Quaternion.Euler(0f, 45f, 0f);
        Look(Vector3.right);
        Assert.True(Vector3.Distance(Vector3.right, tool.transform.forward) < 1e-4f);
    }

    [Fact]
    public void OreDepositPingShowsItsParticlesForItsDuration()
    {
        var deposit = Object.FindObjectOfType<OreDeposit>();
        for (int ping = 0; ping < 2; ping++)
        {
            deposit.Ping();
            Step();
            Assert.All(deposit.particleSystems, ps => Assert.True(ps.gameObject.activeSelf && ps.isPlaying));
            Step(3f);
            Step();
            Assert.All(deposit.particleSystems, ps => Assert.False(ps.isPlaying));
        }
    }

    [Fact]
    public void InstallerAddsComponentsAndLeavesItsTrackerAFrameLater()
    {
        var tracker = new MachineColliderManager.ColliderTracker();
        var installer = new GameObject("MachineCollider").AddComponent<DeferredColliderComponentInstaller>();
        tracker.deferredInstallList.Add(installer);
        installer.DeferredInstallComponentsWithData(true, SoundType.Metal, true, true, false, true, default, tracker);
        Assert.Equal(SoundType.Metal, installer.GetComponent<SoundComponent>().soundType);
        Assert.NotNull(installer.GetComponent<InventoryInteractable>());
        Assert.NotNull(installer.GetComponent<UIToggleInteractable>());
        Assert.Equal(200, installer.GetComponent<ExplosiveInteractable>().currentHP);
        Assert.Contains(installer, tracker.deferredInstallList);
        Step();
        Assert.Empty(tracker.deferredInstallList);

        // Without sound nothing is installed.
        var silent = new GameObject("SilentCollider").AddComponent<DeferredColliderComponentInstaller>();
        silent.DeferredInstallComponentsWithData(false, SoundType.Metal, true, true, true, true, default, tracker);
        Assert.Null(silent.GetComponent<SoundComponent>());
        Assert.Null(silent.GetComponent<UIToggleInteractable>());
    }
}
