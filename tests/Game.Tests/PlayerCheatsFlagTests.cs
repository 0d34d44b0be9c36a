/*
 * Each test drives the player cheats of a freshly loaded scene, and each assertion reads the state
 * the cheat leaves behind. The free-camera test places a wall and checks the mode cycle, the
 * teleport point and that a toggle call passing false leaves a scripted-animation mode alone. The
 * other test switches every scroll rect off and on. It then lets one frame pass so that static
 * objects subscribe into the per-kind lists that the cheats keep.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The free camera (with its raycast teleport), scroll rects and static-object subscriptions.
public class PlayerCheatsFlagTests
{
    readonly GameScene scene = TestScene.Load();

    [Fact]
    public void FreeCameraTeleportsToWhatTheCameraLooksAt()
    {
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // The box is 1 unit deep around z 20, so its near face is at z 19.5; the player is
        // expected there after the first toggle.
        wall.transform.position = new Vector3(0f, 1.6f, 20f);
        wall.size = new Vector3(10f, 10f, 1f);

        scene.cheats.ToggleFreeCameraMode(true);
        Assert.Equal(PlayerCheats.FreeCameraMode.Free, scene.cheats.freeCameraMode);
        Assert.Equal(19.5f, scene.player.transform.position.z, 3);

        // A second toggle goes back to Normal, and a toggle call passing false does not pull the
        // camera out of ScriptedAnimation.
        scene.cheats.ToggleFreeCameraMode(true);
        Assert.Equal(PlayerCheats.FreeCameraMode.Normal, scene.cheats.freeCameraMode);
        scene.cheats.SetFreeCameraMode(PlayerCheats.FreeCameraMode.ScriptedAnimation);
        scene.cheats.ToggleFreeCameraMode(false);
        Assert.Equal(PlayerCheats.FreeCameraMode.ScriptedAnimation, scene.cheats.freeCameraMode);
    }

    [Fact]
    public void ScrollRectsAndStaticObjectSubscriptions()
    {
        var rect = new GameObject("List").AddComponent<ScrollRect>();
        scene.cheats.SetAllScrollRects(PlayerCheats.ScrollRectMode.DisableAll);
        Assert.False(rect.enabled);
        scene.cheats.SetAllScrollRects(PlayerCheats.ScrollRectMode.Normal);
        Assert.True(rect.enabled);

        var water = new GameObject("Water").AddComponent<DeactivateStaticObjects>();
        water.cheatSubscription = DeactivateStaticObjects.CheatSubscription.Water;
        var terminal = new GameObject("Terminal").AddComponent<DeactivateStaticObjects>();
        terminal.cheatSubscription = DeactivateStaticObjects.CheatSubscription.ProductionTerminal;
        // The subscriptions are read only after a frame has run, and the facility list stays empty
        // because no object asked for it.
        EngineLoop.Step(GameScene.FrameTime);
        Assert.Same(water, Assert.Single(scene.cheats.waterObjectsToDeactivate));
        Assert.Same(terminal, Assert.Single(scene.cheats.prodTermObjectsToDeactivate));
        Assert.Empty(scene.cheats.facilityObjectsToDeactivate);
    }
}
