/*
 * These tests run the three-quest line loaded into a new scene for each test, through console
 * commands typed into the scene and frame steps of the engine loop. Quest state is read back
 * through the quest system's active, completed, unstarted and shown sets, and single progression
 * conditions are evaluated directly, mostly with a null condition list. Several tests put entries
 * into static collections or counters: inserter events, accumulators, depots, cable data, the
 * remap table, and the crafting and menu counts. Those tests clear the collections in finally
 * blocks, or reset the counters before they use them, so that later tests are not affected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// The quest line of src/Resources run by the scene's quest system through the console and the
// frame loop; the condition rules (logic, belts, counts, build events, trigger boxes), trigger zones,
// the quest marker, tutorial tips and the tutorial defines.
public class QuestTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own scene loaded from
    /// scratch.
    /// </summary>
    readonly GameScene scene = TestScene.Load();

    PlayerQuestSystem Quests => scene.questSystem;

    /// <summary>
    /// Looks quests up by title across all loaded ids; First throws if no quest has that title.
    /// </summary>
    QuestData Quest(string title)
    {
        return Quests._questsToIds.Values.First(q => q.title == title);
    }

    /// <summary>
    /// Advances the engine loop frame by frame, each frame by dt, which defaults to the scene's
    /// frame time.
    /// </summary>
    static void Step(int frames = 1, float dt = GameScene.FrameTime)
    {
        for (int i = 0; i < frames; i++)
            EngineLoop.Step(dt);
    }

    static BuilderInfo Smelter => Def<BuilderInfo>("Smelter");

    [Fact]
    public void StartUpLoadsTheLineBuildsDependenciesAndResetStartsItAgain()
    {
        var gather = Quest("Gather Iron Ore");
        var smelt = Quest("Smelt Iron");
        // The line holds exactly three quests, and the only thing that depends on gathering is
        // Smelt Iron's first start condition.
        Assert.Equal(3, Quests._questsToIds.Count);
        Assert.Same(smelt.startConditions[0], Assert.Single(Quests.questProgressionDependencies[gather]));
        Assert.True(Quests.IsQuestActive(gather));
        // At start the gather quest (id 0) is already active, so only ids 1 and 2 remain
        // unstarted.
        Assert.Equal(new[] { 1, 2 }, Quests.unstartedQuestData.OrderBy(id => id));

        scene.Type("add IronOre 5");
        Assert.True(Quests.IsQuestCompleted(gather));

        // A reset returns all three ids to unstarted and empties the shown quests; gathering
        // becomes active again only after the next frame.
        Quests.ResetAllProgress();
        Assert.Equal(new[] { 0, 1, 2 }, Quests.unstartedQuestData.OrderBy(id => id));
        Assert.Empty(Quests.shownQuests);
        Step();
        Assert.True(Quests.IsQuestActive(gather));
    }

    [Fact]
    public void ConsoleAddCompletesAQuestOnceAndStartsItsDependent()
    {
        var gather = Quest("Gather Iron Ore");
        var smelt = Quest("Smelt Iron");
        scene.Type("add IronOre 4");
        Assert.True(Quests.IsQuestActive(gather));
        // Progress reports the raw count of 4, not a fraction of the goal, and 4 ore leaves the
        // quest active.
        Assert.Equal(4f, gather.endConditions[0].Progress(gather.endConditions));

        // The fifth ore completes gathering within the same console call, activates Smelt Iron and
        // makes it the only shown quest, while the key quest stays unstarted.
        scene.Type("add IronOre 1");
        Assert.True(Quests.IsQuestCompleted(gather));
        Assert.True(Quests.IsQuestActive(smelt));
        Assert.Equal(new[] { smelt }, Quests.shownQuests);
        Assert.True(Quests.IsQuestUnstarted(Quest("Find the Canary Key")));

        // After one frame the completed collection is expected to be empty, Smelt Iron is the only
        // active quest, and asking past the end returns null.
        Step();
        Assert.Empty(Quests.completed);
        Assert.Same(smelt, Quests.NthActiveQuest(0));
        Assert.Null(Quests.NthActiveQuest(1));
    }

    [Fact]
    public void QuestStateSavesAndLoadsIntoAFreshGame()
    {
        scene.Type("add IronOre 5");
        var save = new SaveState.QuestTrackingSaveInfo();
        // The state is saved after gathering is complete and then loaded into a second scene built
        // from scratch.
        Quests.SaveQuestState(save);

        var fresh = TestScene.Load();
        fresh.questSystem.LoadQuestState(save);
        var loaded = fresh.questSystem;
        // The ids split one per state: 0 completed, 1 active, 2 unstarted.
        Assert.Equal(new[] { 0 }, loaded.completedQuestIds);
        Assert.Equal(new[] { 1 }, loaded.activeQuestIds);
        Assert.Equal(new[] { 2 }, loaded.unstartedQuestData);
        Assert.Equal("Smelt Iron", Assert.Single(loaded.shownQuests).title);

        // A shown quest saved under an id that has moved since is found under its new id.
        save.shownQuests = new List<int> { 7 };
        // The remap table is static, so the finally block clears it even when the assertion fails.
        DatabaseRemap.oldToNew[7] = 0;
        try
        {
            var remapped = TestScene.Load().questSystem;
            remapped.LoadQuestState(save);
            Assert.Equal("Gather Iron Ore", Assert.Single(remapped.shownQuests).title);
        }
        finally
        {
            DatabaseRemap.oldToNew.Clear();
        }
    }

    // A timer counts its duration from the status of its quest that wakes it, and stays dormant,
    // so unmet, before.
    [Fact]
    public void QuestTimersCountFromTheStatusThatWakesThem()
    {
        var smelt = Quest("Smelt Iron");
        var canary = Quest("Find the Canary Key");
        // Smelting now ends 5 seconds after it becomes active and still not completed, and the key
        // quest starts 5 seconds after smelting completes.
        smelt.endConditions[0] = new OnQuestNotCompletedTimer { quest = smelt, timerDuration = 5 };
        canary.startConditions[0] = new OnQuestAfterCompletedTimer { quest = smelt, timerDuration = 5 };
        // Dependencies are rebuilt by hand because the conditions were swapped after start-up.
        Quests.SetupQuestProgressionDependencies();

        scene.Type("add IronOre 5");
        // Each timer is expected to run out between 290 and 310 frames after its waking status.
        Step(290);
        Assert.True(Quests.IsQuestActive(smelt));
        Step(20);
        Assert.True(Quests.IsQuestCompleted(smelt));
        Step(280);
        Assert.True(Quests.IsQuestUnstarted(canary));
        Step(20);
        Assert.True(Quests.IsQuestActive(canary));
    }

    [Fact]
    public void DormantConditionIsNotMetUntilItWakes()
    {
        var gather = Quest("Gather Iron Ore");
        // A dormant condition is not met even with all 5 ore held; only WakeUp followed by a frame
        // lets the quest complete.
        gather.endConditions[0].dormant = true;
        scene.Type("add IronOre 5");
        Assert.True(Quests.IsQuestActive(gather));
        gather.endConditions[0].WakeUp();
        Step();
        Assert.True(Quests.IsQuestCompleted(gather));
    }

    // And, Or and Not read their operands' progress by index.
    [Theory]
    [InlineData(true, true, true, true, false)]
    [InlineData(true, false, false, true, false)]
    [InlineData(false, true, false, true, true)]
    [InlineData(false, false, false, false, true)]
    public void LogicConditionsCombineTheirOperands(bool a, bool b, bool and, bool or, bool notA)
    {
        // The logic conditions hold indices into the same list they are evaluated with, so the two
        // operands must sit at positions 0 and 1.
        var list = new List<ProgressionCondition>
        {
            a ? new AlwaysTrue() : new AlwaysFalse(),
            b ? new AlwaysTrue() : new AlwaysFalse(),
            new AndCondition { conditionA = 0, conditionB = 1 },
            new OrCondition { conditionA = 0, conditionB = 1 },
            new NotCondition { condition = 0 },
        };
        Assert.Equal(and, list[2].Evaluate(list));
        Assert.Equal(or, list[3].Evaluate(list));
        Assert.Equal(notA, list[4].Evaluate(list));
        // And progress is the mean of its operands, so one true operand gives (1 + 0) / 2 = 0.5.
        Assert.Equal(((a ? 1 : 0) + (b ? 1 : 0)) / 2f, list[2].Progress(list));
    }

    /// <summary>
    /// A logical condition that is never true and reports no progress bar.
    /// </summary>
    class FalseLogical : LogicalCondition
    {
        public override string name => "False Logical";
        public override bool showProgressBar => false;
        public override bool Evaluate(List<ProgressionCondition> otherConditions) { return false; }
        public override float Progress(List<ProgressionCondition> otherConditions) { return 0f; }
    }

    // Logical conditions are an OR group: with none of them true, start and end are not met.
    [Fact]
    public void OnlyFalseLogicalConditionsAreNotMet()
    {
        var canary = Quest("Find the Canary Key");
        // Both lists are emptied first so that they hold only the false logical condition.
        canary.startConditions.Clear();
        canary.startConditions.Add(new FalseLogical());
        canary.endConditions.Clear();
        canary.endConditions.Add(new FalseLogical());
        Assert.False(canary.EvaluateStartCondition() || canary.EvaluateEndCondition());
    }

    [Fact]
    public void BeltConditionsNeedTheLaboratoryBelt()
    {
        var rotated = new IfBeltRotated();
        var vertical = new IfBeltVerticalized();
        // With no laboratory set, the belt conditions are expected to return false.
        Cat.ParentLaboratory = null;
        Assert.False(rotated.Evaluate(null));

        var lab = new GameObject("Lab").AddComponent<CatLaboratory>();
        Cat.ParentLaboratory = lab;
        Assert.False(rotated.Evaluate(null) || vertical.Evaluate(null));
        // An erect belt at the upper height meets both conditions, and the vertical one then
        // reports progress 1.
        lab.belts.erect = true;
        lab.belts.Height = BeltHeight.Upper;
        Assert.True(rotated.Evaluate(null) && vertical.Evaluate(null));
        Assert.Equal(1f, vertical.Progress(null));
        // The parent laboratory is static and is reset so that later tests start without it.
        Cat.ParentLaboratory = null;
    }

    // One of the goal resources alone must reach the goal; counts are not summed.
    [Fact]
    public void HasResourcesCountsTheBestSingleResource()
    {
        var iron = ResourceInfo.Get(TestScene.Id("IronOre"));
        var copper = ResourceInfo.Get(TestScene.Id("CopperOre"));
        var condition = new HasResources { goalResources = new List<ResourceInfo> { iron, copper }, goalNumber = 5 };
        scene.Type("add IronOre 3");
        scene.Type("add CopperOre 4");
        // With 3 iron and 4 copper no single resource reaches 5; progress is the best single
        // count, 4, not the sum, 7.
        Assert.False(condition.Evaluate(null));
        Assert.Equal(4f, condition.Progress(null));
        // The name lists the goal resources joined by OR, followed by the goal number.
        Assert.Equal($"Has resources: Goal Resources({iron.displayName} OR {copper.displayName}), Goal Number(5)", condition.name);
        scene.Type("add CopperOre 1");
        Assert.True(condition.Evaluate(null));
    }

    [Fact]
    public void KeyItemAndToolbarConditionsReadThePlayer()
    {
        var keyItem = new RequireKeyItemCondition { keyItem = GameDefines.instance.GetKeyItemById(0) };
        Assert.False(keyItem.Evaluate(null));
        scene.Type("key_item CNRY_Key true");
        Assert.True(keyItem.Evaluate(null));
        Assert.Equal(1f, keyItem.Progress(null));
        // The key item is turned off again so the player ends the test without it.
        scene.Type("key_item CNRY_Key false");

        // An empty slot holds nothing, not the resource of id 0.
        var iron = ResourceInfo.Get(TestScene.Id("IronOre"));
        var selected = new HasSelectedInToolbar { info = iron };
        // Clearing the slots leaves the selected slot empty, which must not read as a held
        // resource.
        scene.player.toolbar.ClearAllHeldToolSlots();
        Assert.False(selected.Evaluate(null));
        scene.player.toolbar.RequestAddToSlot(scene.player.toolbar.selectedIndex, iron.uniqueID);
        Assert.True(selected.Evaluate(null));
    }

    // The player's crafting queue counts started and finished crafts for the crafting conditions and the quest system.
    [Fact]
    public void HandCraftingCountsForTheCraftingConditions()
    {
        var recipe = GameDefines.instance.schematicsRecipeEntries[0];
        // Both craft counters are static and are cleared so that counts from earlier tests do not
        // meet the goal of 2.
        InventoryCrafting.numCombinations.Clear();
        BasicCraftingSelfOverload.itemsCrafted.Clear();
        var initiated = new HasInitiatedCraftingResourceXTimes { info = recipe.output, amount = 2 };
        var crafted = new HasCraftedResourceXTimes { info = recipe.output, amount = 2 };
        var questInitiated = new InitiateCraftResourceQuestCondition { resourceInfo = recipe.output, amount = 2 };
        Assert.False(initiated.Evaluate(null) || questInitiated.Evaluate(null));

        // Enqueuing two crafts meets both initiate conditions at once, before any craft finishes.
        scene.player.CraftingQueue.Enqueue(recipe, 2);
        Assert.True(initiated.Evaluate(null) && questInitiated.Evaluate(null));
        // Each step of one recipe duration finishes one craft: after the first, progress is 1 of
        // 2; after the second, the goal is met.
        Step(1, recipe.duration);
        Assert.False(crafted.Evaluate(null));
        Assert.Equal(1f, crafted.Progress(null));
        Step(1, recipe.duration);
        Assert.True(crafted.Evaluate(null));
    }

    // A menu's own open call and the console's research count for the menu and research conditions.
    [Fact]
    public void MenuOpenAndResearchReachTheirConditions()
    {
        var map = new GameObject("Map").AddComponent<MapMenuUI>();
        map.menuCG = map.gameObject.AddComponent<CanvasGroup>();
        // The open count is static, so the test compares it with the value read before the menu
        // opened.
        int opened = QuestStatusAction.assoc.number[(int)QuestStatusAction.QuestMenus.MapMenu];
        map.OpenMenuUI();
        Assert.Equal(opened + 1, QuestStatusAction.assoc.number[(int)QuestStatusAction.QuestMenus.MapMenu]);
        Assert.True(new OnOpenMapMenu().Evaluate(null));
        Assert.True(Quests.HasOpenedMenu(QuestStatusAction.QuestMenus.MapMenu));

        var research = new OnCompleteResearch { targetUnlock = GameDefines.instance.unlocks[0] };
        Assert.False(research.Evaluate(null));
        Assert.Equal(0f, research.Progress(null));
        // The alltech command completes the first unlock, so the amount reaches the condition's
        // maximum.
        scene.Type("alltech");
        Assert.True(research.Evaluate(null));
        Assert.Equal(research.progressMax, research.ProgressAmount(null));
    }

    // Each condition reads its own settings: resource, machine type, scan group, gate, accumulators
    // in the world, the chunk's lift indices.
    [Fact]
    public void WorldConditionsReadTheirOwnSettings()
    {
        var iron = ResourceInfo.Get(TestScene.Id("IronOre"));
        var copper = ResourceInfo.Get(TestScene.Id("CopperOre"));
        var inserter = new InserterEventController.InserterEvent();
        var target = new InserterEventController.InserterTarget();
        // The inserter feeds a smelter while it holds copper, so the iron versions of the give and
        // take checks fail.
        target.obj.type = MachineTypeEnum.SMELTER;
        target.obj.info = Smelter;
        inserter.obj.MyInserterTargets.Add(target);
        inserter.obj.heldResourceId = copper.uniqueIDHash;
        InserterEventController.Instance.events.Add(inserter);
        EnergyAccumulator.accumulators.instances.Add(new AccumulatorInstance());
        // Of the two accumulators, only the second is in the world, and its charge of exactly 10
        // is expected to meet an amount of 10.
        EnergyAccumulator.accumulators.instances.Add(new AccumulatorInstance { accumulator = { InWorld = true, Charge = 10f } });
        var chunk = new GameObject("Chunk").AddComponent<RfTerrainChunk>();
        chunk.transform.position = new Vector3(1000f, 0f, 1000f);
        chunk.liftIndices.Add(1);
        StaticLibrary.TransitDepotInstanceGrid.Add(new TransitDepotInstance());
        StaticLibrary.TransitDepotInstanceGrid.Add(new TransitDepotInstance { massTransitOperational = true });
        try
        {
            Assert.False(new OnInserterGiveToType { givesTo = MachineTypeEnum.SMELTER, targetResource = iron }.Evaluate(null));
            Assert.False(new OnInserterTakeFromType { takeFrom = MachineTypeEnum.SMELTER, targetResource = iron }.Evaluate(null));
            inserter.obj.heldResourceId = iron.uniqueIDHash;
            // With iron held, taking from the smelter definition matches, while the container
            // definition does not.
            Assert.False(new OnInserterTake { takeFrom = Def<StorageChestDefinition>("Container"), targetResource = iron }.Evaluate(null));
            Assert.True(new OnInserterTake { takeFrom = Smelter, targetResource = iron }.Evaluate(null));

            Assert.True(new OnAccumulatorHasXAmountOfPower { amount = 10f }.Evaluate(null));
            var source = new GameObject("Source").AddComponent<ProgressionSource>();
            // The progression source sits on the chunk that has lift index 1, and one of the two
            // depots is operational.
            source.transform.position = chunk.transform.position;
            Assert.True(new OnMassTransitSystem { parentProgressionSource = source }.Evaluate(null));
        }
        finally
        {
            // These collections are static and are emptied here even if an assertion fails.
            InserterEventController.Instance.events.Clear();
            EnergyAccumulator.accumulators.instances.Clear();
            StaticLibrary.TransitDepotInstanceGrid.Clear();
        }

        var scanned = ScriptableObject.CreateInstance<ScanTargetGroup>();
        // Two scan targets are registered, but only the one on a point of interest belongs to the
        // checked group, so a percentage of 1 is met.
        Quests.RegisterScanTarget(new StreamableData { group = scanned, onPoI = true });
        Quests.RegisterScanTarget(new StreamableData { group = ScriptableObject.CreateInstance<ScanTargetGroup>() });
        Assert.True(new OnScannedObjectGroup { scanGroup = scanned, scanPercentage = 1f }.Evaluate(null));

        var gate = ScriptableObject.CreateInstance<GatedDoorConfiguration>();
        gate.resourcesNeeded.Add(copper);
        gate.amountsNeeded.Add(3);
        // The gate needs 3 copper; nothing is filled at first, and adding 3 copper meets the
        // condition.
        var filled = new OnResourceFilledIntoResourceGate { doorConfig = gate, resType = copper };
        Assert.False(filled.Evaluate(null));
        Assert.Equal(0f, filled.Progress(null));
        scene.Type("add CopperOre 3");
        Assert.True(filled.Evaluate(null));

        // With no target set, the name shows the null string of the null utility.
        Assert.Equal($"On assembla craft target {NullUtil.UnityNullString} X2", new OnAssemblerCrafts { targetAmount = 2 }.name);
    }

    // A cable with one end in a zone counts from that end over its placed poles only, and reading
    // it leaves the cable as laid.
    [Fact]
    public void CableDistanceCountsThePlacedPolesAndKeepsTheCable()
    {
        var cables = HighVoltageCableController.Instance;
        var zone = new HighVoltageCableController.CableZone();
        // The zone's upper corner is (10, 10, 10), so the cable starts inside it at x 5 and ends
        // outside at x 20; one pole point sits at x 15.
        zone.rect.max = new Vector3(10f, 10f, 10f);
        cables.gameDataTriggerZones.triggerZones.Add(zone);
        cables.cables.Add(new HighVoltageCableInstance { cableId = 1, startPos = new Vector3(5f, 0f, 5f), endPos = new Vector3(20f, 0f, 5f), poleCount = 2, maxPoleCount = 4 });
        cables.polePoints[1] = new List<HighVoltageCableController.PowerNodePoint> { new HighVoltageCableController.PowerNodePoint { position = new Vector3(15f, 0f, 5f) } };
        try
        {
            var condition = new OnHvcDistance { distanceAmount = 100f };
            Assert.False(condition.Evaluate(null));
            // The test expects progress 15, well short of the 100 goal, and the cable's start
            // position unchanged afterwards.
            Assert.Equal(15f, condition.Progress(null));
            Assert.Equal(new Vector3(5f, 0f, 5f), cables.cables[0].startPos);
        }
        finally
        {
            cables.gameDataTriggerZones.triggerZones.Clear();
            cables.cables.Clear();
            cables.polePoints.Clear();
        }
    }

    // The build counter wakes up on its quest's start and latches on the build events.
    [Fact]
    public void BuildCountLatchesOnTheMachinesBuildEvents()
    {
        var condition = new OnNumberOfPlayerBuiltTargetMachinesExist { machine = Smelter, amount = 2 };
        // The counter is woken by hand because there is no quest start here to wake it.
        condition.WakeUp();
        Build(Smelter, 0);
        Assert.False(condition.Evaluate(null));
        Assert.Equal(1f, condition.Progress(null));
        // A second smelter at another x meets the goal of 2, and the lifetime count agrees.
        Build(Smelter, 6);
        Assert.True(condition.Evaluate(null));
        Assert.Equal(2, Quests.GetMachinesBuiltOverLifetime(Smelter));
    }

    // Each deposit of a resource into a machine type adds to one count.
    [Fact]
    public void DepositsOfOneResourceAddUp()
    {
        var iron = ResourceInfo.Get(TestScene.Id("IronOre"));
        var condition = new DepositResourceCondition { machine = MachineTypeEnum.SMELTER, resourceInfo = iron, amount = 2 };
        // Two deposits of the same resource into the same machine type make a count of 2.
        Quests.IncrementResourceDepositedCount(MachineTypeEnum.SMELTER, iron.uniqueId);
        Assert.False(condition.Evaluate(null));
        Quests.IncrementResourceDepositedCount(MachineTypeEnum.SMELTER, iron.uniqueId);
        Assert.True(condition.Evaluate(null));
    }

    // Erasing machines never meets a build count, nor do machines of another type.
    [Fact]
    public void EraseDoesNotMeetABuildCount()
    {
        var condition = new OnNumberOfPlayerBuiltMachinesExist { type = MachineTypeEnum.SMELTER, amount = 2 };
        condition.WakeUp();
        var smelter = Build(Smelter, 0);
        // The smelter just built is erased; the test expects a container and a later smelter at x
        // 0 still to fall short, and a smelter at x 6 to meet the goal.
        smelter.list.GetSourceDef().EraseMachine(smelter.index);
        Assert.False(condition.Evaluate(null));
        Build(Def<StorageChestDefinition>("Container"), 12);
        Build(Smelter, 0);
        Assert.False(condition.Evaluate(null));
        Build(Smelter, 6);
        Assert.True(condition.Evaluate(null));
    }

    // A machine built this frame (as variant 0) counts inside the scene's smelter bay at the place it was built.
    [Theory]
    [InlineData(10, true)]
    [InlineData(30, false)]
    public void BuildWithinTriggerBoxUsesTheBuiltPosition(int x, bool inside)
    {
        // x 10 is expected inside the smelter bay and x 30 outside; after one frame the record of
        // the build is gone, so the check is false.
        Build(Smelter, x, variant: 0);
        Assert.Equal(inside, Quests.HasBuiltMachineWithinTriggerBox(Smelter, "SmelterBay"));
        Step();
        Assert.False(Quests.HasBuiltMachineWithinTriggerBox(Smelter, "SmelterBay"));
    }

    // The player starts in the scene's start cave.
    [Fact]
    public void StartCaveSeesThePlayerLeaveAndEnter()
    {
        var entered = new OnEnterTriggerZone { tag = "StartCave" };
        var exited = new OnExitedTriggerZone { tag = "StartCave" };
        // The cave is found as an exclusion zone, and its zone is the one entry registered under
        // the StartCave tag.
        Assert.True(TriggerZoneManager.Instance.TryGetExclusionZone("StartCave", out var cave));
        Assert.Same(cave.zone, Assert.Single(Quests.triggerZonesWithTags["StartCave"]));
        Assert.True(cave.zone.playerInZone && entered.Evaluate(null));
        Assert.False(exited.Evaluate(null));

        // Teleporting to Crowbar takes the player out of the cave within the console call, before
        // any frame runs.
        scene.Type("tp Crowbar");
        Assert.False(cave.zone.playerInZone || entered.Evaluate(null));
        Assert.True(exited.Evaluate(null));

        // The player is inside at z 6 and outside at z 6.5, so the cave's edge lies between the
        // two.
        scene.player.transform.position = new Vector3(6f, 1f, 6f);
        Step();
        Assert.True(cave.zone.playerInZone && entered.Evaluate(null));
        scene.player.transform.position = new Vector3(6f, 1f, 6.5f);
        Step();
        Assert.False(cave.zone.playerInZone);
    }

    /// <summary>
    /// A zone that deactivates its own game object when the player enters it.
    /// </summary>
    class ClosingZone : TriggerZone
    {
        public override void OnPlayerEnter() { gameObject.SetActive(false); }
    }

    // A zone that closes itself on entry leaves the zones after it registered.
    [Fact]
    public void ZoneClosingOnEnterKeepsTheNextZone()
    {
        var closing = new GameObject("Closing").AddComponent<ClosingZone>();
        // The box spans -6 to 6 on x and z, and -2 to 6 on y.
        closing.boxColliderCoords.backBottomLeft = new Vector3Int(-6, -2, -6);
        closing.boxColliderCoords.frontTopRight = new Vector3Int(6, 6, 6);
        var next = new GameObject("Next").AddComponent<PlayerTriggerZone>();
        // After two frames the closed zone has left the updater's list, and the zone added after
        // it is still there.
        Step(2);
        Assert.DoesNotContain(TriggerZoneUpdater.zones, entry => entry.targetZone == closing);
        Assert.Contains(TriggerZoneUpdater.zones, entry => entry.targetZone == next);
    }

    [Theory]
    [InlineData(0f, 0f, 0f, true)]
    [InlineData(4f, 4f, 4f, true)]
    [InlineData(2f, -0.1f, 2f, false)]
    [InlineData(4.1f, 2f, 2f, false)]
    public void ZoneBoundsAreInclusive(float x, float y, float z, bool inside)
    {
        // The bounds run from zero to 4 on each axis, and both corners count as inside; -0.1 on y
        // or 4.1 on x is outside.
        Assert.Equal(inside, TriggerZoneUpdater.PlayerWithinBounds(new Vector3(x, y, z), Vector3.zero, new Vector3(4f, 4f, 4f)));
    }

    // A tip fades in over the second after it shows and out over the second after it hides.
    [Fact]
    public void TipFadesInAndOutAfterEachChange()
    {
        var tip = new GameObject("Tip").AddComponent<TutorialTip>();
        var panel = new GameObject("Panel").AddComponent<CanvasGroup>();
        panel.alpha = 0f;
        tip.groups = new List<CanvasGroup> { panel };
        // Two 1-second frames make the tip visible; one more second brings alpha to 0.5 and
        // another brings it to 1.
        Step(2, 1f);
        Assert.True(tip.isVisible);
        Step(2, 0.5f);
        Assert.Equal(0.5f, panel.alpha);
        Step(2, 0.5f);
        Assert.Equal(1f, panel.alpha);

        // With the quest-active rule set, the tip hides; after 1.5 seconds alpha is down to 0.5,
        // and half a second later it is 0.
        tip.useQuestActive = true;
        Step(3, 0.5f);
        Assert.False(tip.isVisible);
        Assert.Equal(0.5f, panel.alpha);
        Step(1, 0.5f);
        Assert.Equal(0f, panel.alpha);
    }

    // The scene's tips show in their zones while their quest is current and go when it completes,
    // the signals' markers follow the current quest, and highlighting the shown quest points at the
    // quest tracker.
    [Fact]
    public void SceneTipsSignalsAndHighlightFollowTheQuestLine()
    {
        // Finds the scene's tip for a quest by the quest's title.
        TutorialTip Tip(string title) => Object.FindObjectsOfType<TutorialTip>().First(tip => tip.quest.title == title);
        var gatherTip = Tip("Gather Iron Ore");
        var smeltTip = Tip("Smelt Iron");
        var marker = Object.FindObjectsOfType<QuestSignal>().First(signal => signal.quest.title == "Gather Iron Ore").hudMarker;
        // Two seconds let the gather tip show and the signal marker come on while the player is in
        // the start area.
        Step(2, 1f);
        Assert.True(gatherTip.isVisible && marker.activeSelf);
        scene.Type("tp Crowbar");
        Assert.False(gatherTip.isVisible);

        scene.Type("add IronOre 5");
        Step();
        // Unity's overloaded == reports the destroyed tip as null, which xUnit's Assert.Null would
        // not see.
        Assert.True(gatherTip == null);
        Assert.False(marker.activeSelf || smeltTip.isVisible);
        // At x 12 the player stands in the smelt tip's zone.
        scene.player.transform.position = new Vector3(12f, 0f, 0f);
        Step();
        Assert.True(smeltTip.isVisible);

        // Highlighting shown quest 0 selects the first element of the icon database's highlight
        // list after a frame.
        Quests._highlightedQuest = 0;
        Step();
        Assert.Same(QuestIconDatabase.instance._highlightList[0], Quests._highlightedElement);
        // A canvas group is placed by its rect transform: off to the side it shows the edge indicator.
        var tracker = (RectTransform)Quests._highlightedElement;
        // The tracker is moved aside and given a size; highlighting it then shows the scroll rect
        // used as the edge indicator.
        tracker.position = new Vector3(10f, 0f, 2f);
        tracker.sizeDelta = new Vector2(100f, 100f);
        Quests.HighlightUIElement(tracker.gameObject.AddComponent<CanvasGroup>());
        Assert.True(Quests._highlightScrollRect.gameObject.activeSelf);
        Assert.True(Quests.IsQuestActive(Quest("Smelt Iron")));

        var defines = TutorialDefines.instance;
        Assert.Same(defines, Quests.tutorialDefines);
        // The defines list the quest titles in line order, and a type-name lookup returns null for
        // an unknown name.
        Assert.Equal(new[] { "Gather Iron Ore", "Smelt Iron", "Find the Canary Key" }, defines.questData.Select(q => q.title));
        Assert.IsType<HasResources>(defines.GetProgressionConditionFromTypeName("HasResources"));
        Assert.Null(defines.GetProgressionConditionFromTypeName("NoSuchCondition"));
    }
}
