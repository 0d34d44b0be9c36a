/*
 * Runs console commands through ConsoleTest.Run and checks both the text each returns and the
 * state it changes: tech unlocks and upgrades, autosave speed, HUD visibility, language and key
 * items.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

// The commands alltech, scanall, upgrade; autosave_speed, hud, setlang, cs; key_item.
public class TechAndSettingsCommandTests : ConsoleTest
{
    [Fact]
    public void TechCommandsChangeTheTechTreeState()
    {
        TechTreeState.Instance.ActivateUnlock(scene.gameDefines.unlocks[0]);
        Run("alltech");
        // After alltech five unlocks are active, the one activated beforehand included.
        Assert.Equal(5, TechTreeState.Instance.activeUnlocks.Count);

        Run("tech");
        TechTreeState.Instance.GenerateDefaultUnlockStateData();
        // The scanned count is read after GenerateDefaultUnlockStateData, as the baseline for
        // scanall.
        var scans = StartOfRoundState.Instance.scannedItemCount;
        // One fabricator teaches a locked unlock; the random (RNA) one is skipped.
        Run("scanall");
        Assert.Equal(scans + 1, StartOfRoundState.Instance.scannedItemCount);
        TechTreeState.Instance.ActivateUnlock(scene.gameDefines.unlocks[1]);
        Run("st");
        // A second scan through st, after another unlock is activated, adds no scans.
        Assert.Equal(scans + 1, StartOfRoundState.Instance.scannedItemCount);

        // The upgrade name matches regardless of case, and up works as a short form of upgrade.
        Assert.Contains("Set upgrade AssemblerSpeed (1) to 150", Run("upgrade assemblerspeed 150"));
        Assert.Contains("Set upgrade CrankDuration (0) to 200", Run("up CrankDuration 200"));
        // upgradeValues is indexed by the number each message shows: CrankDuration (0) holds 200
        // and AssemblerSpeed (1) holds 150.
        Assert.Equal(new[] { 200, 150 }, TechTreeState.Instance.upgradeValues);
        Assert.Contains("Unable to find upgrade type from string: Speed", Run("upgrade Speed 1"));
        Assert.Contains("expects 2 argument(s), got 1", Run("upgrade CrankDuration"));
    }

    [Fact]
    public void SettingsCommands()
    {
        // With no argument autosave_speed turns fast autosave on; false turns it off, and the
        // cheat flag follows.
        Assert.Contains("Autosave now at fast interval", Run("autosave_speed"));
        Assert.True(SaveLoadManager.Instance.fastAutosaveEnabled);
        Assert.Contains("Autosave now at slow interval", Run("autosave_speed false"));
        Assert.False(scene.cheats.fastAutoSave);

        var hud = Object.FindObjectOfType<HUD>();
        // hud toggles: the first run hides the HUD and the second shows it again.
        Run("hud");
        Assert.False(hud.gameObject.activeSelf);
        Run("hud");
        Assert.True(hud.gameObject.activeSelf);

        Assert.Contains("Set language code to 'fr' (from specified 'French')", Run("setlang French"));
        Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);
        // The short command l takes the code br and sets pt-BR; an unknown name after it leaves
        // pt-BR in place.
        Assert.Contains("Set language code to 'pt-BR' (from specified 'br')", Run("l br"));
        Assert.Contains("Can't find language: klingon (is ambiguous: False)", Run("setlang klingon"));
        Assert.Equal("pt-BR", LocalizationManager.CurrentLanguageCode);
        // The chosen code is also written to Localization.cfg under persistentDataPath.
        Assert.Contains("pt-BR", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Localization.cfg")));
        Assert.Contains("switching to English (en) by default", Run("setlang"));
        Assert.Equal("en", LocalizationManager.CurrentLanguageCode);

        Assert.Contains("Build at Changeset: 48213", Run("cs"));
    }

    [Fact]
    public void KeyItemResolvesIdNameOrPartAndToggles()
    {
        var canary = (KeyItemToggleData)scene.gameDefines.GetKeyItemById(0);
        var lima = (KeyItemToggleData)scene.gameDefines.GetKeyItemById(1);
        var victor = (KeyItemStringData)scene.gameDefines.GetKeyItemById(2);

        Assert.Contains("Resolved and toggled on KeyItem 'CNRY_Key' (ID: 0)", Run("key_item cnry_key true"));
        Assert.True(canary.isOn);
        // With no true or false argument the command flips the item's current state.
        Assert.Contains("toggled off KeyItem 'CNRY_Key'", Run("ki 0"));
        Assert.False(canary.isOn);
        // "KEYITEM_" is stripped and the rest found inside a name.
        Assert.Contains("toggled on KeyItem 'KEYITEM_LIMA_Pass' (ID: 1)", Run("ki KEYITEM_LIMA"));
        Assert.True(lima.isOn);
        Run("ki VICTOR_Code");
        // For a string item, turning it on sets value to "1" and turning it off sets it to null.
        Assert.Equal("1", victor.value);
        Run("ki VICTOR_Code false");
        Assert.Null(victor.value);
        // Lowercase lima finds nothing although LIMA is part of a name, while cnry_key matched
        // CNRY_Key as a whole name; an id with no item fails the same way.
        Assert.Contains("Unable to find Key Item by ID or Name: lima", Run("ki lima"));
        Assert.Contains("Unable to find Key Item by ID or Name: 7", Run("ki 7"));
    }
}
