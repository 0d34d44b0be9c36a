/*
 * Drives the dev console inside a loaded test scene. Each test types lines or opens and closes the
 * console, then checks the shell buffer, the player's inventory, the tech tree or PlayerPrefs.
 * Output is read only from the buffer count taken before typing, so text printed while the scene
 * loads does not count.
 */
using CommandTerminal;
using UnityEngine;
using Xunit;

// The dev console as the start drives it: typed lines, unknown commands, cheat bundles, history.
public class ConsoleHostTests
{
    [Fact]
    public void TypedLinesRunCommandsAndUnknownOnesSaySo()
    {
        var scene = TestScene.Load();
        Assert.NotNull(Terminal.Shell.GetCommandInfo("history"));
        var from = Terminal.Shell.Buffer.Count;

        scene.Type("cs");
        scene.Type("nosuchcommand");

        var output = TestScene.Output(from);
        Assert.Contains("Build at Changeset: 48213", output);
        Assert.Contains("Command \"nosuchcommand\" could not be found", output);
    }

    [Fact]
    public void CheatBundleNameGivesItsResourcesAndUnlocks()
    {
        var scene = TestScene.Load();
        var from = Terminal.Shell.Buffer.Count;

        // Typed as Starter, yet the message reports the bundle as starter.
        scene.Type("Starter");

        var inventory = PlayerInventory.Instance.playerInventory;
        Assert.Equal(10, inventory.GetResourceCount(TestScene.Id("IronOre")));
        Assert.Equal(10, inventory.GetResourceCount(TestScene.Id("Smelter")));
        Assert.True(TechTreeState.Instance.DoesPlayerHaveUnlocked(scene.gameDefines.unlocks[0]));
        Assert.Contains("Gave cheat bundle starter", TestScene.Output(from));
        // The bundle name is taken as a custom command, so the shell does not also report it as
        // unknown.
        Assert.DoesNotContain("could not be found", TestScene.Output(from));
        // The name must match in full: one extra character makes HandleCustomCommand return false.
        Assert.False(scene.cheats.HandleCustomCommand("starterx"));
    }

    [Fact]
    public void HistoryIsSavedToAndLoadedFromPlayerPrefs()
    {
        var dataPath = TestScene.NewDataPath();
        var scene = TestScene.Load(dataPath);
        scene.Type("cs");
        scene.Type("list_unlocks");
        scene.Quit();
        // On quit, the history is saved as the typed lines joined by |~|, newest last. EndsWith
        // allows for entries saved before these two.
        Assert.EndsWith("cs|~|list_unlocks", PlayerPrefs.GetString(PlayerCheats.HISTORY_PREFS_KEY));

        // This string has an empty entry between two separators. Loading drops it, so the history
        // ends with just tp and add 7 1.
        PlayerPrefs.SetString(PlayerCheats.HISTORY_PREFS_KEY, "tp|~||~|add 7 1");
        scene = TestScene.Load(dataPath);
        var history = new System.Collections.Generic.List<string>(Terminal.History.SavedHistory);
        Assert.Equal(new[] { "tp", "add 7 1" }, history.GetRange(history.Count - 2, 2));
    }

    [Fact]
    public void OpeningTheConsoleFocusesItsInput()
    {
        var scene = TestScene.Load();
        var input = scene.terminal.Input.InputField;
        // The scene loads with the console open, so its input field already has focus.
        Assert.True(input.isFocused);

        // Closing through the property deactivates the terminal object and takes away focus.
        // Reopening restores both.
        scene.cheats.IsCheatConsoleOpen = false;
        Assert.False(scene.terminal.gameObject.activeSelf);
        Assert.False(input.isFocused);

        scene.cheats.IsCheatConsoleOpen = true;
        Assert.True(scene.terminal.gameObject.activeSelf);
        Assert.True(input.isFocused);
    }
}
