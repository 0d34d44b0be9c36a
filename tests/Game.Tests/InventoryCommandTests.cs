/*
 * Runs inventory commands through the console and checks both their printed messages and the
 * resulting counts in the player's inventory and toolbar wheel. add resolves its argument by id,
 * name, quoted display name or prefix, clamps the amount to one stack and can also equip.
 * clear_inventory and fill_inventory empty or top up the inventory. givecores and takecores add
 * and remove research cores.
 */
using Xunit;

// The commands add, clear_inventory, fill_inventory, givecores, takecores and toolbars_clear
// change the player's inventory and toolbar.
public class InventoryCommandTests : ConsoleTest
{
    [Fact]
    public void AddResolvesIdNameDisplayNameAndPrefix()
    {
        Assert.Contains("Adding IronOre x5", Run("add IronOre 5"));
        // With no amount given, add gives 100 IronIngot here, found by id 1.
        Assert.Contains("Adding IronIngot x100", Run("add 1"));
        Assert.Contains("Adding CopperOre x3", Run("add \"copper ore\" 3"));
        // A prefix ("bundle") gives the first resource whose name starts with it.
        Assert.Contains("Adding BB_Floor_Concrete_1x1 x2", Run("addres BB 2"));
        // The amount is clamped to one stack.
        Assert.Contains("Adding Kindlevine x50", Run("add Kindlevine 500"));
        // An unknown name and an unused id print the same error and add nothing.
        Assert.Contains("Could not resolve given string or id to a resource!", Run("add Zinc"));
        Assert.Contains("Could not resolve given string or id to a resource!", Run("add 999"));

        Assert.Equal(5, Count("IronOre"));
        Assert.Equal(100, Count("IronIngot"));
        Assert.Equal(3, Count("CopperOre"));
        Assert.Equal(2, Count("BB_Floor_Concrete_1x1"));
        Assert.Equal(50, Count("Kindlevine"));
    }

    [Fact]
    public void AddWithToolbarFlagEquipsTheSelectedEmptySlot()
    {
        var wheel = WorldState.Instance.fullPlayerWheel;
        // With the toolbar flag, the resource goes into the selected wheel slot while it is empty.
        // Smelter with no amount comes as 10.
        Assert.Contains("Equipping", Run("add Smelter true"));
        Assert.Equal("Smelter", wheel.GetSlot(wheel.selectedIndex).resource.name);
        Assert.Equal(10, Count("Smelter"));

        // The selected slot already holds Smelter, so Assembler is added but not equipped.
        Assert.DoesNotContain("Equipping", Run("add Assembler 2 true"));
        Assert.Equal("Smelter", wheel.GetSlot(wheel.selectedIndex).resource.name);

        Run("toolbars_clear");
        Assert.Null(wheel.GetSlot(wheel.selectedIndex).resource);
    }

    [Fact]
    public void ClearFillAndCores()
    {
        // Two commands on one line, separated by a semicolon, run in order.
        Run("add IronOre 7; add Smelter true");
        var cleared = Run("clear_inventory");
        // Count: 2 is the two stacks present. Each removal is printed with its amount, here the 7
        // IronOre.
        Assert.Contains("Count: 2", cleared);
        Assert.Contains("Removing 0 x7", cleared);
        Assert.Equal(0, Count("IronOre"));
        Assert.Null(WorldState.Instance.fullPlayerWheel.GetSlot(0).resource);

        // One less than a stack of each resource, so a resource that doesn't stack gets none.
        Assert.Contains("Placed a total of 5148 items", Run("fill_inventory"));
        // Filling also turns on the no-carry-limit cheat flag.
        Assert.True(WorldState.Instance.Cheats.nocarryLimit);
        Assert.Equal(99, Count("IronOre"));
        Assert.Equal(49, Count("Kindlevine"));
        Assert.Equal(0, Count("ZipGrinder"));

        // fill_inventory left one less than a stack of each core, 999. givecores 5 brings each of
        // the 4 types to 1004, and cg with no amount then adds 1000 more.
        Assert.Contains("Gave 4 x5 of every core type", Run("givecores 5"));
        Assert.Equal(1004, Count("QCD_Cube"));
        Run("cg");
        Assert.Equal(2004, Count("HCL_Cube"));
        // takecores removes the cores of every type, leaving none.
        Assert.Contains("Taking 12 x2004", Run("takecores"));
        Assert.Equal(0, Count("HCD_Cube"));
        Assert.Equal(0, Count("HCL_Cube"));
    }
}
