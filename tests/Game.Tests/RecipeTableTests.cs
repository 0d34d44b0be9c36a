/*
 * Checks the recipe lookups, fuel flags, id getters and sort rules that GameDefines derives from
 * the loaded test scene's data. Each test reads GameDefines through the defines field and turns
 * resource names into ids with Id, so the expected names depend on the scene's data. Some tests
 * change that state: one activates a tech unlock, one marks a display resource, and the last edits
 * a recipe's fuel and rebuilds the tables with InitRecipeData. The static IsResIdFuel is read
 * again after that rebuild to see the change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The recipe tables and lookups GameDefines builds from the game data, and the rules they rest on.
public class RecipeTableTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so Load runs once per test.
    /// </summary>
    readonly GameDefines defines = TestScene.Load().gameDefines;

    /// <summary>
    /// The ids index defines.resources directly, which the recipe helper in SortOrderOfRecipes
    /// relies on.
    /// </summary>
    static int Id(string name) => TestScene.Id(name);

    [Fact]
    public void DefaultRecipesAndFuel()
    {
        Assert.Equal("Smelt_IronIngot", defines.GetDefaultSmeltingRecipeForResource(Id("IronIngot")).name);
        // Sorted by time per output, the two-ingredient recipe comes first, but the default has one.
        Assert.Equal("Assemble_IronFrame_Copper", defines._cachedAssemblerRecipesLookupByOutputId[Id("IronFrame")][0].name);
        // The default is not simply index 0 of the sorted lookup list above, where the copper
        // variant sits first.
        Assert.Equal("Assemble_IronFrame", defines.GetDefaultAssemblerRecipeForResource(Id("IronFrame")).name);
        // BlastSmelt_SteelSlab exists and matches in SmelterAndBlastSmelterMatching, yet it is not
        // a default, so this lookup gives null.
        Assert.Null(defines.GetDefaultBlastSmeltingRecipeForResource(Id("SteelSlab")));
        // Ore goes into smelting and is not a smelting output, so there is no default recipe for
        // it.
        Assert.Null(defines.GetDefaultSmeltingRecipeForResource(Id("IronOre")));

        Assert.True(GameDefines.IsResIdFuel(Id("Biobrick")));
        Assert.True(GameDefines.IsResIdFuel(Id("ZipGrinder")));
        Assert.False(GameDefines.IsResIdFuel(Id("IronOre")));
        // Ids outside the resource range are not fuel: -1 below it, and the max id, which the next
        // assertion shows equals the resource count and so lies one past the last resource.
        Assert.False(GameDefines.IsResIdFuel(-1));
        Assert.False(GameDefines.IsResIdFuel(GameDefines.GetMaxResId()));
        Assert.Equal(defines.resources.Count, GameDefines.GetMaxResId());
        // The recipe id bound likewise equals the number of recipe entries.
        Assert.Equal(defines.schematicsRecipeEntries.Count, GameDefines.GetMaxRecipeId());
    }

    [Fact]
    public void ThresherAndPlanterLookups()
    {
        var thresh = defines.GetThreshingRecipeForResource(Id("Shiverthorn"));
        Assert.Equal("Thresh_Shiverthorn", thresh.name);
        // The by-resource lookup goes by input: PlantMatter is what threshing yields, so it finds
        // nothing.
        Assert.Null(defines.GetThreshingRecipeForResource(Id("PlantMatter")));
        // The lookup by output returns true and lists exactly the same recipe object.
        Assert.True(defines.GetThreshingRecipesToProduceResource(Id("PlantMatter"), out var producing));
        Assert.Same(thresh, Assert.Single(producing));
        Assert.True(defines.IsResourceThreshable(Id("PlantMatter")));
        Assert.True(defines.IsResourceThreshable(Id("PlantMatter"), 0));
        // Threshable goes by output, so the input Shiverthorn is not threshable, though it is
        // listed in thresherRecipeInputs.
        Assert.False(defines.IsResourceThreshable(Id("Shiverthorn")));
        Assert.Contains(Id("Shiverthorn"), defines.thresherRecipeInputs);

        Assert.Equal("Plant_Kindlevine", defines.GetPlanterRecipeBySeedInputId(Id("KindlevineSeed")).name);
        Assert.Equal("Plant_Kindlevine", defines.GetPlanterRecipeByPlantOutputId(Id("Kindlevine")).name);
        // The grown plant is not a seed input, so the seed lookup gives null.
        Assert.Null(defines.GetPlanterRecipeBySeedInputId(Id("Kindlevine")));
    }

    [Fact]
    public void SmelterAndBlastSmelterMatching()
    {
        // The two 9s are a tier and an ingredient slot count high enough for these recipes, and
        // false skips the known-recipe check; the blast smelter cases below change them one at a
        // time.
        var single = defines.GetValidSmelterRecipesForSingle(Id("IronOre"), 9, 9, false);
        Assert.Equal("Smelt_IronIngot", Assert.Single(single).name);
        // An ingot comes out of smelting and is no smelter input, so nothing matches.
        Assert.Empty(defines.GetValidSmelterRecipesForSingle(Id("IronIngot"), 9, 9, false));

        var blast = new List<int> { Id("IronIngot"), Id("Biobrick") };
        Assert.Equal("BlastSmelt_SteelSlab", Assert.Single(defines.GetValidBlastSmelterRecipes(blast, 9, 9, false)).name);
        // Too low a tier, too few ingredient slots, or a recipe the player doesn't know: no match.
        Assert.Empty(defines.GetValidBlastSmelterRecipes(blast, 1, 9, false));
        Assert.Empty(defines.GetValidBlastSmelterRecipes(blast, 9, 1, false));
        Assert.Empty(defines.GetValidBlastSmelterRecipes(blast, 9, 9, true));
        // With the unlock active the recipe counts as known, so the same query with the check on
        // now finds it.
        TechTreeState.Instance.ActivateUnlock(defines.unlocks.Find(u => u.name == "Unlock_BlastSmelting"));
        Assert.Single(defines.GetValidBlastSmelterRecipes(blast, 9, 9, true));
        // Every ingredient must match: with copper ore in place of Biobrick, no recipe is found.
        Assert.Empty(defines.GetValidBlastSmelterRecipes(new List<int> { Id("IronIngot"), Id("CopperOre") }, 9, 9, false));
    }

    [Fact]
    public void MachinesPerCraftingMethod()
    {
        // One entry per output that an assembler recipe makes (IronFrame, Smelter, ContainerMKII).
        Assert.Equal(3, defines.GetMachinesForCraftingType(CraftingMethod.Assembler).Count);
        // A method with no machine entry throws KeyNotFoundException rather than giving an empty
        // list.
        Assert.Throws<KeyNotFoundException>(() => defines.GetMachinesForCraftingType(CraftingMethod.Thresher));
    }

    [Fact]
    public void LookupsById()
    {
        Assert.Equal("KEYITEM_LIMA_Pass", defines.GetKeyItemById(1).name);
        // An unknown key item id gives null rather than throwing.
        Assert.Null(defines.GetKeyItemById(999));
        Assert.Equal("Header_Machines", defines.GetSchematicsHeaderById(1).name);
        Assert.Equal("SubHeader_Ingots", defines.GetSchematicsSubHeaderById(0).name);
        Assert.Equal("Gate_Victor", defines.GetGatedDoorConfigurationById(1).name);
        Assert.Equal("PT_Victor", defines.GetProdTerminalConfigById(1).name);
        // Lookup by tier is separate from lookup by id: Tier1 gives PT_Lima while id 1 is
        // PT_Victor, and a tier with no terminal gives null.
        Assert.Equal("PT_Lima", defines.GetProdTerminalConfigByTier(TechTreeState.ResearchTier.Tier1).name);
        Assert.Null(defines.GetProdTerminalConfigByTier(TechTreeState.ResearchTier.Tier9));
        Assert.Equal("Plant_Kindlevine", defines.GetSchematicsRecipeDataById(6).name);
        Assert.Null(defines.GetSchematicsRecipeDataById(99));
    }

    [Fact]
    public void SpeakerFrequencyCoreAndRedactedText()
    {
        Assert.Equal(NarrativeEntryData.Speaker.Narrator, defines.GetSpeakerInfo(NarrativeEntryData.Speaker.Narrator).speaker);
        Assert.True(defines.GetFrequencyInfo(defines.machineFragmentFrequency, out var fragment));
        // The machine fragment frequency carries unlockEntryId -1, frequency 200 carries entry 1,
        // and an unknown frequency makes the call return false.
        Assert.Equal(-1, fragment.unlockEntryId);
        Assert.True(defines.GetFrequencyInfo(200, out var seek));
        Assert.Equal(1, seek.unlockEntryId);
        Assert.False(defines.GetFrequencyInfo(999, out _));
        Assert.True(defines.TryGetCoreDefinitionForType(ResearchCoreDefinition.CoreType.Green, out var core));
        Assert.Equal("QCD_Cube", core.name);
        Assert.False(defines.TryGetCoreDefinitionForType(ResearchCoreDefinition.CoreType.Lemon, out _));
        // For inputs 0 to 19, whatever entry GetRandomData picks must come from randomText.
        for (var i = 0; i < 20; i++)
            Assert.Contains(defines.GetRandomData(i), defines.randomText);
    }

    [Fact]
    public void SortOrderOfRecipes()
    {
        // Builds a recipe in memory that outputs IronFrame, with the given duration, output
        // quantity and one ingredient per name.
        SchematicsRecipeData Recipe(float duration, int outputQuantity, params string[] ingredients)
        {
            var recipe = ScriptableObject.CreateInstance<SchematicsRecipeData>();
            recipe.duration = duration;
            recipe.outputQuantity = outputQuantity;
            recipe.output = defines.resources[Id("IronFrame")];
            foreach (var name in ingredients)
                recipe.ingredients.Add(new SchematicsRecipeData.Ingredient { item = defines.resources[Id(name)] });
            return recipe;
        }
        // Time per output is duration over output quantity: a 4/1 = 4, b 4/2 = 2, c 1/1 = 1, d 2/1
        // = 2, so b and d tie at 2.
        var a = Recipe(4, 1, "CopperOre", "IronOre");
        var b = Recipe(4, 2, "IronOre", "CopperOre");
        var c = Recipe(1, 1, "IronOre");
        var d = Recipe(2, 1, "CopperOre");

        var list = new List<SchematicsRecipeData> { a, b, c, d };
        list.Sort(GameDefines.AssemblerRecipeSortFunction);
        // At the b–d tie the assembler sort puts d, with one ingredient, ahead of b, with two.
        Assert.Equal(new[] { c, d, b, a }, list);
        // Sorting the already ordered list by time per output changes nothing, so d stays before
        // b.
        GameDefines.SortRecipesByTimePerOutput(list);
        Assert.Equal(new[] { c, d, b, a }, list);
        list = new List<SchematicsRecipeData> { a, b, d, c };
        GameDefines.SortRecipesByTimePerOutput(list);
        // Starting from a, b, d, c, the tie keeps b before d, so across both cases this sort
        // leaves equal keys in their given order.
        Assert.Equal(new[] { c, b, d, a }, list);
    }

    [Fact]
    public void DisplayResourcesAndPlanterSeedsAreNotFuel()
    {
        // Records recipe 2 as the one shown for IronFrame; a resource never marked reads -1.
        defines.MarkRecipeForDisplayResource(2, Id("IronFrame"));
        Assert.Equal(2, defines.GetRecipeForDisplayResource(Id("IronFrame")));
        Assert.Equal(-1, defines.GetRecipeForDisplayResource(Id("IronOre")));
        var shown = new List<ResourceInfo>();
        // The reverse lookup fills the list with the resources marked for recipe 2 and returns
        // true; recipe 3 has none, returns false and, as the single-item check after it shows,
        // adds nothing.
        Assert.True(defines.GetDisplayResourcesForRecipe(2, shown));
        Assert.False(defines.GetDisplayResourcesForRecipe(3, shown));
        Assert.Equal("IronFrame", Assert.Single(shown).name);

        // A seed burnt as smelter fuel stops being fuel once a planter recipe grows from it.
        var seedFuel = defines.schematicsRecipeEntries.Find(r => r.name == "Smelt_CopperIngot");
        // The seed that Plant_Kindlevine grows from becomes copper smelting's fuel, and
        // InitRecipeData then rebuilds the tables from the edited recipe.
        seedFuel.fuel = defines.resources[Id("KindlevineSeed")];
        defines.InitRecipeData();
        Assert.False(GameDefines.IsResIdFuel(Id("KindlevineSeed")));
        // Biobrick is still fuel after the rebuild.
        Assert.True(GameDefines.IsResIdFuel(Id("Biobrick")));
    }
}
