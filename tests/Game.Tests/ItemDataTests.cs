/*
 * Checks item-data rules against the scene that the ConsoleTest base supplies. A recipe fragment's
 * scan duration and scanned state depend on two things: whether it has an unlock, and whether that
 * unlock is active in the tech tree. A fragment with no unlock is instead looked up by its id in
 * the machine slots' static scanned set. Further tests check that an ingredient entry needs a
 * resource to be valid, and that the crafting-method comparer keeps enum keys apart in a
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Item data: recipe fragment scan rules, ingredient entries, the crafting method comparer.
public class ItemDataTests : ConsoleTest
{
    [Fact]
    public void FragmentScansFasterOnceItsUnlockIsActive()
    {
        var fragment = new GameObject("Fragment").AddComponent<RecipeFragment>();
        // Unlock 2 is inactive here; the "alltech" console command below is what activates it.
        fragment._unlock = scene.gameDefines.unlocks[2];
        fragment._scanDuration = 4f;
        Assert.Equal(4f, fragment.scanDuration);
        Assert.False(fragment.alreadyScanned);

        Run("alltech");
        // Once the unlock is active, the base duration of 4 drops to 1 and the fragment counts as
        // scanned.
        Assert.Equal(1f, fragment.scanDuration);
        Assert.True(fragment.alreadyScanned);
    }

    /// <summary>
    /// Rows: with no unlock the fixed 5 counts; an inactive unlock keeps the base 3; an active one
    /// gives 1. A base of 0.5 stays 0.5, so in that row the active unlock does not lengthen the
    /// base.
    /// </summary>
    [Theory]
    [InlineData(false, false, 3f, 5f)]
    [InlineData(true, false, 3f, 3f)]
    [InlineData(true, true, 3f, 1f)]
    [InlineData(true, true, 0.5f, 0.5f)]
    public void FragmentScanDuration(bool hasUnlock, bool unlocked, float baseDuration, float expected)
    {
        var fragment = new GameObject("Fragment").AddComponent<RecipeFragment>();
        fragment._scanDuration = baseDuration;
        // With no unlock this fixed duration counts, not the base one.
        fragment.scanDurationWithNoUnlock = 5f;
        if (hasUnlock)
            fragment._unlock = scene.gameDefines.unlocks[0];
        if (unlocked)
            TechTreeState.Instance.ActivateUnlock(scene.gameDefines.unlocks[0]);
        Assert.Equal(expected, fragment.scanDuration);
    }

    [Fact]
    public void FragmentWithoutUnlockIsScannedByItsId()
    {
        var fragment = new GameObject("Fragment").AddComponent<RecipeFragment>();
        fragment.id = "fragment-test-7";
        // The fragment has no unlock, so activating one changes nothing; only its id decides.
        TechTreeState.Instance.ActivateUnlock(scene.gameDefines.unlocks[0]);
        Assert.False(fragment.alreadyScanned);

        // The scanned set is static and shared, so the finally block removes the id to keep other
        // tests unaffected.
        MachineSlots.scanned.Add("fragment-test-7");
        try
        {
            Assert.True(fragment.alreadyScanned);
            fragment.id = "fragment-test-8";
            Assert.False(fragment.alreadyScanned);
        }
        finally
        {
            MachineSlots.scanned.Remove("fragment-test-7");
        }
    }

    [Fact]
    public void IngredientIsValidOnlyWithAResource()
    {
        // A quantity alone is not enough, while a resource with the default quantity is.
        Assert.False(new IngredientInfo { quantity = 3 }.IsValid());
        Assert.True(new IngredientInfo { ingredient = scene.gameDefines.resources[0] }.IsValid());
    }

    [Fact]
    public void CraftingMethodComparerKeepsMethodsApart()
    {
        // The comparer decides key equality, so the second write to Smelter replaces its value and
        // the count stays 2.
        var byMethod = new Dictionary<CraftingMethod, string>(new EnumComparerCraftingMethod());
        byMethod[CraftingMethod.Smelter] = "smelt";
        byMethod[CraftingMethod.Assembler] = "assemble";
        byMethod[CraftingMethod.Smelter] = "smelt again";
        Assert.Equal(2, byMethod.Count);
        Assert.Equal("assemble", byMethod[CraftingMethod.Assembler]);
        Assert.False(byMethod.ContainsKey(CraftingMethod.Planter));
    }
}
