/*
 * Checks the console's help, search and list commands through Run, which returns the printed text.
 * Also checks the shell's Autocomplete, which Tab uses. Help with no argument prints HELP_TEXT and
 * one padded line per command. With a command name it prints that command's detailed help. Search
 * shows only entries that match every term, and each lister ends with a total.
 */
using System.Collections.Generic;
using CommandTerminal;
using Xunit;

// Help, search and the listers, and the autocomplete methods the console's Tab calls.
public class HelpAndListCommandTests : ConsoleTest
{
    [Fact]
    public void HelpListsCommandsOrExplainsOneOrSearches()
    {
        var all = Run("help");
        Assert.Contains(PlayerConsoleCheats.HELP_TEXT, all);
        Assert.Contains("teleport|tp           (tp)", all);
        Assert.Contains("upgrade|up            (up) Sets a specific upgrade value", all);
        // A command with no summary still gets its padded line, ending in spaces.
        Assert.Contains("\ncs                         \n", all);

        // h is an alias for help. Given a command name, it prints that command's detailed help
        // lines.
        var one = Run("h tp");
        Assert.Contains("HELP: Respawn or Teleport to a specific point", one);
        Assert.Contains("tp xray            : Teleport to a Production Terminal", one);

        Assert.Contains("Search results for: Kindlevine", Run("? Kindlevine"));
    }

    [Fact]
    public void SearchNeedsEveryTermInTheNameOrId()
    {
        // The header joins the terms with commas. IronIngot contains both Iron and Ingot, but
        // IronOre lacks Ingot and is left out.
        var both = Run("search Iron Ingot");
        Assert.Contains("Search results for: Iron, Ingot", both);
        Assert.Contains("IronIngot", both);
        Assert.DoesNotContain("IronOre", both);

        var byName = Run("find Iron");
        Assert.Contains("IronFrame", byName);
        Assert.Contains("DB_IronOre", byName);

        // Names are matched case-sensitively; ids by their digits.
        Assert.Contains("No matches found.", Run("find iron"));
        // / is another search alias. The bare number finds QCD_Cube through its id.
        var byId = Run("/ 13");
        Assert.Contains("QCD_Cube", byId);
        Assert.Contains("No matches found.", Run("find Iron Zinc"));
        // Search covers more than resources: unlock, key item and NE_ entries are found by parts
        // of their names too.
        Assert.Contains("Unlock_Planting", Run("find Planting"));
        Assert.Contains("CNRY_Key", Run("find CNRY"));
        Assert.Contains("NE_FirstSmelt", Run("find FirstSmelt"));
    }

    [Fact]
    public void ListersPrintEveryEntry()
    {
        var resources = Run("list_resources");
        // Each listed line starts with the id in colour, then the name, tier and category.
        Assert.Contains("<color=#FBBE15>17</color> - Smelter - Tier 1 - Machines", resources);
        Assert.Contains("Listing done! Found a total of: 28", resources);
        Assert.Contains("Listing done! Found a total of: 5", Run("lun"));
        Assert.Contains("1</color> - Upgrade_AssemblerSpeed - AssemblerSpeed", Run("lup"));
        // ld marks some entries as old style in italics.
        Assert.Contains("1</color> - DB_Smelting <i>(OLD Style)</i>", Run("ld"));
        Assert.Contains("2</color> - VICTOR_Code - (4) - Victor", Run("lk"));
        Assert.Contains("0</color> - NE_Welcome", Run("ln"));
    }

    [Fact]
    public void AutocompleteOffersSortedMatches()
    {
        // Autocomplete takes the whole line and matches its last word anywhere in a name, ignoring
        // case. Results come back sorted, so iron gives three resources in alphabetical order.
        Assert.Equal(new List<string> { "AssemblerSpeed" }, Terminal.Shell.Autocomplete("upgrade speed"));
        Assert.Equal(new List<string> { "IronFrame", "IronIngot", "IronOre" }, Terminal.Shell.Autocomplete("add iron"));
        Assert.Equal(new List<string> { "KEYITEM_LIMA_Pass" }, Terminal.Shell.Autocomplete("ki lima"));
        // Language completion offers both the full name and the short code for the same text.
        Assert.Contains("french", Terminal.Shell.Autocomplete("setlang fr"));
        Assert.Contains("fr", Terminal.Shell.Autocomplete("setlang fr"));
        var results = new List<string>();
        // AutocompleteFromEnum fills the given list with the matching enum names, sorted.
        PlayerConsoleCheats.AutocompleteFromEnum<CraftingMethod>("smelter", results);
        Assert.Equal(new List<string> { "BlastSmelter", "Smelter" }, results);
        // tp completions come back as coloured display strings with the name repeated in brackets.
        Assert.Equal(new List<string> { "<color=#FBBE15>Crowbar (Crowbar)</color>" }, Terminal.Shell.Autocomplete("tp Crow"));
    }
}
