/*
 * Loads the test scene and checks that the game's singletons point at the scene's objects and that
 * the start-up state is in place. It then checks that a state reset swaps in a new game state and
 * that quitting clears registered objects and GameDefines' lookup caches.
 */
using UnityEngine;
using Xunit;

// The start builds the scene and runs the game's own start-up; quitting ends it cleanly.
public class StartTests
{
    [Fact]
    public void LoadStartsTheGameAndQuitCleansUp()
    {
        var scene = TestScene.Load();

        Assert.Same(scene.gameLogic, GameLogic.instance);
        Assert.NotNull(scene.gameLogic.gameState);
        Assert.Same(scene.gameDefines, GameDefines.instance);
        Assert.Same(scene.player, Player.instance);
        Assert.Equal(2, scene.player.data.unlockManager.unlockPools[TechTreeState.ResearchTier.Tier1].Count);
        Assert.Equal(scene.player.toolbar.maxSlots, scene.player.toolbar.slots.Length);
        Assert.Empty(TechTreeState.Instance.activeUnlocks);
        Assert.True(scene.terminal.gameObject.activeSelf);

        var oldState = scene.gameLogic.gameState;
        scene.gameLogic.ResetGameState();
        Assert.NotSame(oldState, scene.gameLogic.gameState);

        var registered = new GameObject("registered");
        scene.player.toCleanupOnExit.Add(registered);
        scene.Quit();

        // Unity's overloaded == reports a destroyed object as null, so this checks that Quit
        // destroyed it.
        Assert.True(registered == null);
        Assert.Empty(scene.player.toCleanupOnExit);
        Assert.Null(scene.gameDefines._smelterRecipeLookup);
        Assert.Null(scene.gameDefines._speakerInfoLookup);
    }
}
