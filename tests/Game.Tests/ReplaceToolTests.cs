using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Techtonica.UI;
using UnityEngine;
using Xunit;
using static TestScene;

// Cycling the options, the hover state and summary, box replace, cancel, group matching and
// display names; the replace cursor and its option tiles.
public class ReplaceToolTests
{
    readonly GameScene scene = TestScene.Load();

    static BuilderInfo Def(string name) => (BuilderInfo)GameDefines.instance.resources.First(r => r.name == name);

    // Built one voxel up, at the height of the player's eyes.
    static GenericMachineInstanceRef Build(string name, int x, int variant = -1)
    {
        return Def(name).BuildGenericHelper(0, new Vector3Int(x, 1, 40), GenericMachinePlopper.GetNextIDForInstance(), variationIndex: variant);
    }

    static Rewired.Player Buttons => Rewired.ReInput.players.GetPlayer(0);

    static ReplaceModeCursorUI Display => ReplaceModeCursorUI.Instance;

    // The player stands at x looking along +z (at the machines built at x); the tool, which runs
    // before the look detector, sees it the frame after.
    void LookFrom(float x)
    {
        scene.player.transform.position = new Vector3(x, 0f, 0f);
        Step();
        Step();
    }

    // The replace tool in hand (as the equipment switch puts it), looking at machine.
    ReplaceTool HoldLookingAt(GenericMachineInstanceRef machine)
    {
        var tool = scene.player.GetComponentInChildren<ReplaceTool>();
        scene.player.equipment.current = tool;
        LookFrom(machine == GenericMachineInstanceRef.NULL ? -5f : machine.myCommon.myGrid.voxelPos.x + 0.5f);
        return tool;
    }

    // With the special button held, looks over from the machine looked at to x and lets it go:
    // the machines the box held.
    HashSet<GenericMachineInstanceRef> BoxDragTo(ReplaceTool tool, float x)
    {
        Buttons.SetButton(Player.ACTION_SPECIAL, true);
        LookFrom(x);
        var box = tool._machinesToReplace.ToHashSet();
        Buttons.SetButton(Player.ACTION_SPECIAL, false);
        Step();
        return box;
    }

    [Fact]
    public void PressCyclesTheOptionsOfTheLookedAtMachinesGroup()
    {
        var tool = HoldLookingAt(Build("Container", 0));
        Assert.Equal(ReplaceTool.EState.OverValidMachine_HasReplacements, tool.State);
        Assert.Equal(0, tool.SelectedReplacementIndex);
        Assert.Equal("Container", Display.labelSelectedOption.text);

        tool.OnPress();
        Step();
        Assert.Equal(1, tool.SelectedReplacementIndex);
        Assert.Equal("Container MKII", Display.labelSelectedOption.text);
        Assert.Equal((true, false), (Display.uiItems[1].m_showWhenSelected[0].activeSelf, Display.uiItems[0].m_showWhenSelected[0].activeSelf));
        // None of the three iron ingots the option takes for the one machine.
        Assert.Equal("Missing: 3 / 3", Display.contentMissingLabel.text);

        tool.OnPress();
        Step();
        Assert.Equal(0, tool.SelectedReplacementIndex);

        // Looking past every machine: none.
        LookFrom(-5f);
        Assert.Equal(GenericMachineInstanceRef.NULL, LookDetector.CurrentMachine);
    }

    [Fact]
    public void BoxDragReplacesBothMachinesWithTheChosenOptionAndChargesItsCost()
    {
        var first = Build("Container", 0);
        var second = Build("Container", 6);
        // In the box but in no replace group: it stays.
        Build("Smelter", 2);
        first.myCommon.resHolders[0].TryAdd(TestScene.Id("IronOre"), true, 5, out _);
        var tool = HoldLookingAt(first);
        tool.OnPress();

        // One iron ingot for a charge of six: nothing is replaced, the use error and what one
        // machine lacks show.
        PlayerInventory.Instance.AddResourceToInventory(TestScene.Id("IronIngot"), 1);
        Assert.Equal(new[] { first, second }.ToHashSet(), BoxDragTo(tool, 6.5f));
        Assert.True(first.IsValidInstance() && second.IsValidInstance());
        Assert.Equal(1, PlayerInventory.Instance.playerInventory.GetResourceCount(TestScene.Id("IronIngot")));
        Assert.Equal(InventoryDisplay.CANNOT_USE, InventoryDisplay.instance.message);
        Assert.Equal("Missing: 2 / 3", Display.contentMissingLabel.text);
        // The box starts at the machine looked at when the drag began.
        LookFrom(6.5f);
        Assert.Equal(new[] { second }.ToHashSet(), BoxDragTo(tool, 6.5f));

        PlayerInventory.Instance.AddResourceToInventory(TestScene.Id("IronIngot"), 9);
        LookFrom(0.5f);
        Assert.Equal(new[] { first, second }.ToHashSet(), BoxDragTo(tool, 6.5f));

        var built = GenericMachineInstanceRef.AllDatabaseMachineRefs.Select(m => (m.myCommon.myBuilderInfo.name, m.myCommon.myGrid.voxelPos.x)).OrderBy(m => m.x);
        Assert.Equal(new[] { ("ContainerMKII", 0), ("Smelter", 2), ("ContainerMKII", 6) }, built);
        // Three iron ingots a machine; the old chest's contents go back to the player.
        Assert.Equal(4, PlayerInventory.Instance.playerInventory.GetResourceCount(TestScene.Id("IronIngot")));
        Assert.Equal(5, PlayerInventory.Instance.playerInventory.GetResourceCount(TestScene.Id("IronOre")));
        Assert.Equal(ReplaceTool.EState.OverValidMachine_HasReplacements, tool.State);
    }

    [Fact]
    public void CancelReturnsToTheToolbarUnlessTheEquipmentButtonIsHeld()
    {
        var tool = HoldLookingAt(GenericMachineInstanceRef.NULL);
        var toolbar = UIReferences.instance.toolbarUI.gameObject;
        // Hidden while the gamepad's multi-tap overlay has the focus.
        toolbar.SetActive(false);
        var cancel = MapMultiTapControllerInput.Instance.buttons[1].onAction;

        Buttons.SetButton(Player.ACTION_EQUIPMENT_ONE, true);
        Step();
        cancel.Invoke();
        Assert.False(toolbar.activeSelf);

        Buttons.SetButton(Player.ACTION_EQUIPMENT_ONE, false);
        Step();
        cancel.Invoke();
        Assert.True(toolbar.activeSelf);
        // However many frames went by, the tool listens once.
        var listeners = (List<System.Delegate>)typeof(UnityEngine.Events.UnityEventBase).GetField("m_Listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cancel);
        Assert.Single(listeners, listener => listener.Target == tool);
    }

    // Tapping the special button over nothing, or over a machine in no replace group, starts no
    // box and swaps nothing; the tool goes on updating.
    [Fact]
    public void SpecialTapOverNothingOrAnUnreplaceableMachineDoesNothing()
    {
        foreach (var machine in new[] { GenericMachineInstanceRef.NULL, Build("Smelter", 0) })
        {
            var tool = HoldLookingAt(machine);
            Buttons.SetButton(Player.ACTION_SPECIAL, true);
            Step();
            Assert.Equal((ReplaceTool.EState.NotOverMachine, Time.frameCount), (tool.State, tool._frameReplaced));
            Buttons.SetButton(Player.ACTION_SPECIAL, false);
            Step();
            Assert.Equal(Time.frameCount, tool._frameReplaced);
        }
    }

    [Fact]
    public void PressOnAMachineWithNoGroupShowsNotReplaceable()
    {
        var tool = HoldLookingAt(Build("Smelter", 0));
        Assert.Equal(ReplaceTool.EState.NotOverMachine, tool.State);

        tool.OnPress();
        Assert.Equal("Not replaceable", Display.labelSelectedOption.text);
        Assert.Equal(InventoryDisplay.CANNOT_USE, InventoryDisplay.instance.message);
        Assert.Equal("event:/System/InventoryFail", RuntimeManager.PlayedOneShots.Last());
    }

    [Fact]
    public void LockedOptionsAreSkippedAndNoneLeftGivesNoOptionsYet()
    {
        var locked = GameDefines.instance.unlocks.First(u => u.name == "Unlock_BlastSmelting");
        Assert.False(locked.GetIsUnlocked());
        Def("ContainerMKII").requiredUnlock = locked;
        var tool = HoldLookingAt(Build("Container", 0));
        Assert.Equal((0.4f, true), (Display.uiItems[1].m_canvasGroup.alpha, Display.uiItems[1].m_showWhenLocked.activeSelf));

        tool.OnPress();
        Assert.Equal(0, tool.SelectedReplacementIndex);

        Def("Container").requiredUnlock = locked;
        tool.CurrentReplaceGroup.RefreshIndicesCache();
        Step();
        Assert.Equal(ReplaceTool.EState.OverValidMachine_NoReplacements, tool.State);
        tool.OnPress();
        Assert.Equal("No available options yet", Display.labelSelectedOption.text);
    }

    // A swap matches a machine of its item's id: any variant when its variation is -1 or the
    // machine has none (0), else only the machine variant one above the variation.
    [Theory]
    [InlineData(-1, "Container", 2, true)]
    [InlineData(1, "Container", 0, true)]
    [InlineData(1, "Container", 2, true)]
    [InlineData(0, "Container", 2, false)]
    [InlineData(-1, "Smelter", 1, false)]
    public void SwapInfoMatchesIdAndVariant(int variation, string machine, int machineVariant, bool matches)
    {
        var container = Def("Container");
        container.hasVariations = true;
        container.variationData = new BuilderInfo.VariationData[2];
        Assert.Equal(matches, new ReplaceGroup.SwapInfo(container, variation).DoesMatchMachine(Def(machine).id, machineVariant));
        Assert.False(new ReplaceGroup.SwapInfo(null, variation).DoesMatchMachine(Def(machine).id, machineVariant));
    }

    // A nested option holds a swap per machine variant: variant v (instance v + 1) reads swap v.
    [Fact]
    public void NestedGroupMatchesBySwapOfTheMachinesVariant()
    {
        var container = Def("Container");
        container.hasVariations = true;
        container.variationData = new BuilderInfo.VariationData[2];
        var group = ScriptableObject.CreateInstance<NestedReplaceGroup>();
        group.ReplaceOptions = new[]
        {
            new NestedReplaceGroup.NestedReplaceOption { SwapInfo = new[] { new ReplaceGroup.SwapInfo(container, 1), new ReplaceGroup.SwapInfo(container, 0) } },
            new NestedReplaceGroup.NestedReplaceOption { SwapInfo = new[] { new ReplaceGroup.SwapInfo(container, 0), new ReplaceGroup.SwapInfo(container, 1) } }
        };
        var machine = Build("Container", 0, variant: 1);

        Assert.True(group.DoesMatchMachine(machine));
        Assert.Equal(1, group.GetGroupIndex(machine));
        Assert.False(group.DoesMatchMachine(Build("ContainerMKII", 4, variant: 0)));
    }

    [Theory]
    [InlineData("Big box", "Container", "Big box")]
    [InlineData(null, "ContainerMKII", "Container MKII")]
    [InlineData(null, null, "None")]
    public void SimpleOptionNameFallsBackToTheItemsTitle(string displayName, string item, string shown)
    {
        var option = new SimpleReplaceGroup.SimpleReplaceOption { DisplayName = displayName, SwapInfo = new ReplaceGroup.SwapInfo(item == null ? null : Def(item), -1) };
        Assert.Equal(shown, option.GetDisplayName());
    }
}
