/*
 * Exercises the machine system, first against a loaded test scene and then, in the second class,
 * against bare data tables. Most scene tests place machines with the static Build and Def helpers
 * brought in from TestScene. They then advance the engine loop by whole frames so the machine
 * manager ticks every list. Results are read back through the definition's typed list, slot
 * indexes and instance refs. Several tests change static state: the machine cap, event
 * subscriptions, the culling visibility array and the material list. Each of these is restored in
 * a finally block so later tests see the old value. The table tests build plain structs and
 * ScriptableObjects and check their geometry and lookup results directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MachineMatrices;
using UnityEngine;
using Xunit;
using static TestScene;

using SmelterPower = MachineInstanceList<SmelterInstance, SmelterDefinition>.PowerGroup.PowerManager;

// Machines built, ticked, counted, powered, saved and erased through the definitions'
// build and erase calls with the scene's machine manager ticking the lists; the list rules, the
// builder, snap, face and port tables, visuals records, axle links and hologram variations.
public class MachineTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test starts from a freshly loaded
    /// scene.
    /// </summary>
    readonly GameScene scene = TestScene.Load();

    /// <summary>
    /// Both properties call Def on each read, resolving the definition by its name.
    /// </summary>
    static StorageChestDefinition Chest => Def<StorageChestDefinition>("Container");

    static SmelterDefinition Smelter => Def<SmelterDefinition>("Smelter");

    [Fact]
    public void BuildTickPowerSaveAndEraseTwoTypes()
    {
        // lastErasedCount starts at -1, so the later assertion shows both that the erase handler
        // ran and what value it received.
        int placedEvents = 0, erasedEvents = 0, lastErasedCount = -1;
        Action<int> onPlaced = n => placedEvents++;
        Action<int> onErased = n => { erasedEvents++; lastErasedCount = n; };
        // These events are static, and the finally block unsubscribes so these handlers do not
        // count machines placed in later tests.
        ObjectPlacedEventController.OnObjectPlacedEvent += onPlaced;
        ObjectErasedEventController.OnObjectErasedEvent += onErased;
        try
        {
            var chest = Build(Chest, 0);
            var chest2 = Build(Chest, 3);
            // The third argument is the yaw, which the save record below reports as 90.
            var smelter = Build(Smelter, 10, 90);
            Assert.True(chest.IsValidInstance() && chest2.IsValidInstance() && smelter.IsValidInstance());
            // The definition's typed list is the same object the manager holds for CHEST, which is
            // why ticking through the manager reaches it.
            Assert.Same(Chest.GetTypedList(), MachineManager.instance.GetMachineList(MachineTypeEnum.CHEST));
            Assert.Equal(3, placedEvents);
            Assert.Equal(3, ObjectPlacedEventController.PlacedMachineCount);
            // Counted per definition: two chests and one smelter give 1 for the smelter.
            Assert.Equal(1, ObjectPlacedEventController.GetPlacedTargetMachineCount(Smelter));
            Assert.True(scene.questSystem.HasBuiltMachine(Smelter));

            // The scene's manager ticks every list each frame.
            EngineLoop.Step(GameScene.FrameTime);
            EngineLoop.Step(GameScene.FrameTime);
            // Two steps add twice the fixed delta to the chest's port-type timer, compared to 4
            // decimal places.
            Assert.Equal(2 * GameLimits.DeltaTime, chest.myCommon.timeSinceLastPortTypeChange, 4);

            // Power comes through the network's call; the smelter draws its consumption next tick.
            var smelters = Smelter.GetTypedList();
            Assert.False(smelters.IsAnyPowered());
            // GetIndex returns a ref into the list's storage, so SetPowered changes the stored
            // smelter rather than a copy.
            SmelterPower.SetPowered(ref smelters.GetIndex(smelter.index), true);
            EngineLoop.Step(GameScene.FrameTime);
            Assert.True(smelters.IsAnyPowered());
            // One tick after powering, the smelter reports 100 as its power input; the chest list
            // also counts as powered without any call for it.
            Assert.Equal(100, smelter.myCommon.myPowerInfo.input);
            Assert.True(Chest.GetTypedList().IsAnyPowered());

            var save = new SaveState();
            MachineManager.instance.SaveAll(save);
            // Saved chests keep their build order: x positions 0, then 3.
            Assert.Equal(new[] { 0, 3 }, save.MachineLists[(int)MachineTypeEnum.CHEST].Select(s => s.position.x));
            var savedSmelter = Assert.Single(save.MachineLists[(int)MachineTypeEnum.SMELTER]);
            // The saved record carries the yaw, instance id and array index of the live smelter.
            Assert.Equal((90, (int)smelter.instanceId, smelter.index), (savedSmelter.yaw, savedSmelter.id, savedSmelter.indexInArray));

            // Erasing gives what the chest held back to the player.
            var contents = chest.myCommon.resHolders[0];
            // Five iron ore go into the chest's first inventory so the erase can be seen handing
            // them back.
            contents.TryAdd(TestScene.Id("IronOre"), true, 5, out _);
            // Erases through the definition that the instance's own list reports as its source.
            chest.list.GetSourceDef().EraseMachine(chest.index);
            Assert.True(contents.isEmpty);
            Assert.Equal(5, PlayerInventory.Instance.playerInventory.GetResourceCount(TestScene.Id("IronOre")));
            Assert.False(chest.IsValidInstance());
            Assert.True(chest2.IsValidInstance());
            // Exactly one erase event arrived, and its handler was given 2.
            Assert.Equal((1, 2), (erasedEvents, lastErasedCount));
            Assert.True(scene.questSystem.HasErasedMachineThisFrame(Chest));
        }
        finally
        {
            ObjectPlacedEventController.OnObjectPlacedEvent -= onPlaced;
            ObjectErasedEventController.OnObjectErasedEvent -= onErased;
        }
    }

    [Fact]
    public void ListReusesFreedSlotsCountsLiveMachinesAndRefusesBuildsPastCapacity()
    {
        // The cap is static and shared by every test, so it is saved here and put back in finally.
        int max = GameLimits.machineMax;
        GameLimits.machineMax = 3;
        try
        {
            var list = Chest.GetTypedList();
            // Marking the chest as a floor object makes the placed-voxel counters below count it
            // as floor.
            Chest.objectType = BuilderInfo.SnapObjectType.Floor;
            var a = Build(Chest, 0);
            var b = Build(Chest, 2);
            Build(Chest, 4);
            // With the cap at 3, the fourth build returns an invalid ref instead of throwing.
            Assert.False(Build(Chest, 6).isValid);
            Assert.Equal(3, list.GetPlayerBuiltCount());

            Chest.EraseMachine(b.index);
            Assert.Equal(2, list.GetPlayerBuiltCount());
            // Two chests remain, both counted as floor voxels and none as wall.
            Assert.Equal((2, 0), (ObjectPlacedEventController.PlacedFloorVoxelCount, ObjectPlacedEventController.PlacedWallVoxelCount));
            // The two remaining chests reach an area of 2 but not 3.
            Assert.True(list.IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType.All, 2));
            Assert.False(list.IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType.All, 3));

            // The freed slot is taken again; the old ref no longer validates, the new one does.
            var d = Build(Chest, 6);
            Assert.Equal(b.index, d.index);
            Assert.False(b.IsValidInstance());
            Assert.True(d.IsValidInstance());
            // Reusing the freed slot keeps the array at three slots for three live machines.
            Assert.Equal(3, list.GetCurrentArrayCount());

            // A taken cell refuses a build; erasing frees it.
            Assert.False(Build(Chest, 0).isValid);
            Chest.EraseMachine(a.index);
            Assert.True(Build(Chest, 0).IsValidInstance());

            // Three machines are live here (a rebuilt, the one at 4, and d); counting one as
            // prebuilt lowers the player-built count to 2.
            list.IncrementPreBuiltCount();
            Assert.Equal(2, list.GetPlayerBuiltCount());
        }
        finally
        {
            GameLimits.machineMax = max;
        }
    }

    // A cell taken by a machine of any definition refuses a build; erasing through the list's
    // definition (as the replace tool does) frees the cell of a machine another definition built.
    [Fact]
    public void TakenCellsRefuseBuildsOfEveryDefinitionUntilErased()
    {
        Build(Smelter, 10);
        // The smelter built at 10 takes cell (11, 1, 1), so a chest built directly there with a
        // fresh instance id is refused.
        Assert.False(Chest.BuildGenericHelper(0, new Vector3Int(11, 1, 1), GenericMachinePlopper.GetNextIDForInstance()).isValid);

        var mk2 = Def<StorageChestDefinition>("ContainerMKII");
        // The MKII chest is erased through the plain chest definition, and its cell then accepts a
        // new build.
        Chest.EraseMachine(Build(mk2, 5).index);
        Assert.True(Build(mk2, 5).IsValidInstance());
    }

    [Theory]
    [InlineData(BuilderInfo.BuildMode.Default, BuilderInfo.BuilderType.DrillBuilder, "DrillOverlapBuilder")]
    [InlineData(BuilderInfo.BuildMode.HorizontalLineForcedZ, BuilderInfo.BuilderType.DrillBuilder, "HorizontalLineBuilder")]
    [InlineData(BuilderInfo.BuildMode.HorizontalPlane | BuilderInfo.BuildMode.VerticalLine, BuilderInfo.BuilderType.FloorBuilder, "FloorBuilder")]
    [InlineData(BuilderInfo.BuildMode.None, BuilderInfo.BuilderType.MachineInstanceDefaultBuilder, "MachineInstanceBuilder")]
    public void BuilderChoiceFollowsModeThenType(BuilderInfo.BuildMode mode, BuilderInfo.BuilderType type, string expected)
    {
        // Every ProceduralBuilder field gets its own distinct object, so Assert.Same below shows
        // exactly which field was chosen.
        var manager = new GameObject("PBuilderManager").AddComponent<PBuilderManager>();
        foreach (var field in typeof(PBuilderManager).GetFields().Where(f => f.FieldType == typeof(ProceduralBuilder)))
            field.SetValue(manager, new MachineInstanceDefaultBuilder());
        Chest.builderType = type;
        // The same drill type yields different builders under different modes; with mode None, the
        // builder named by the type is returned.
        Assert.Same(typeof(PBuilderManager).GetField(expected).GetValue(manager), Chest.GetBuilder(mode));
    }

    [Fact]
    public void MachinesChooseTheScenesMachineBuilder()
    {
        // With no mode argument, both definitions return the scene's
        // MachineInstanceDefaultBuilder.
        Assert.All(new BuilderInfo[] { Smelter, Chest }, b => Assert.IsType<MachineInstanceDefaultBuilder>(b.GetBuilder()));
    }

    [Fact]
    public void BuilderSettingsRotationAndVariants()
    {
        Assert.Equal(1f, Chest.amountPerUnitPrice);
        Assert.False(Chest.uses180Rotations);
        Assert.True(Smelter.uses180Rotations);
        Assert.Equal(1, Chest.numVariations);
        // With a single variation, variant 1 has no model.
        Assert.Null(Chest.GetModelOfVariant(1));

        var chest = Build(Chest, 0);
        // One step back from 0 wraps to 270, and two steps on give 90: steps are 90 degrees, taken
        // modulo 360.
        Chest.RotateBy(chest, -1);
        Assert.Equal(270, chest.myCommon.myGrid.yaw);
        Chest.RotateBy(chest, 2);
        Assert.Equal(90, chest.myCommon.myGrid.yaw);
        Assert.False(Chest.CanChangeVariant(chest));
    }


    [Fact]
    public void CopyBasicInfoAppendsChestContentsOntoAMachineInAnySlot()
    {
        var list = Chest.GetTypedList();
        var src = Build(Chest, 0);
        var dst = Build(Chest, 2);
        list.GetInventory(src.index, 0).TryAdd(TestScene.Id("IronOre"), true, 5, out _);
        list.GetInventory(dst.index, 0).TryAdd(TestScene.Id("IronOre"), true, 2, out _);
        var def = Chest;
        // to is a ref into the list, so CopyBasicInfoFrom writes the stored destination directly.
        ref var to = ref list.GetIndex(dst.index).myCommon;
        var from = list.GetIndex(src.index).myCommon;
        // Only the source gets carrying points, so the equality check below shows they were
        // copied.
        from.myGrid.allCarryingRelativePoints = new List<Vector3Int> { new Vector3Int(0, 1, 0) };
        // The destination keeps its own index but takes the source's grid data. Its inventory
        // gains the source's contents: 2 plus 5 iron ore gives 7.
        CommonMachineInfo.CopyBasicInfoFrom(ref def, ref to, ref to.myGrid, ref to.myPowerInfo, def, from, from.myGrid, from.myPowerInfo);
        Assert.Equal(dst.index, to.index);
        Assert.Equal(from.myGrid.allCarryingRelativePoints, to.myGrid.allCarryingRelativePoints);
        Assert.Equal(7, list.GetInventory(dst.index, 0).curResCount);
    }

    [Fact]
    public void SmelterInventoryDelegatesAndPoweredEfficiency()
    {
        // The container implementation is a set of delegates, each taking a ref to a smelter
        // instance.
        var funcs = Smelter.CreateResourceContainerImplementation();
        var smelter = Build(Smelter, 0);
        ref var inst = ref Smelter.GetTypedList().GetIndex(smelter.index);
        Assert.True(funcs.addResources(ref inst, TestScene.Id("IronOre"), out _, 3));
        Assert.Equal(3, inst.myCommon.resHolders[0].curResCount);
        // Holding only the 3 added ore, the smelter reports nothing it can give.
        Assert.False(funcs.canGiveAnyResource(ref inst));
        // Unpowered, efficiency is 0; after powering and one tick, it is 1.
        Assert.Equal(0f, funcs.getCurEfficiency(ref inst));
        SmelterPower.SetPowered(ref inst, true);
        EngineLoop.Step(GameScene.FrameTime);
        Assert.Equal(1f, funcs.getCurEfficiency(ref inst));
        SmelterPower.SetPowered(ref inst, false);
        // Unpowering shows in IsAnyPowered at once, with no tick in between.
        Assert.False(Smelter.GetTypedList().IsAnyPowered());
    }






    [Fact]
    public void VisualRecordFollowsTheInstance()
    {
        var list = Chest.GetTypedList();
        var chest = Build(Chest, 0);
        // The visuals slot index is read now because the same slot is checked after the erase.
        int vis = chest.myCommon.indexForVisuals;
        Assert.True(list.visualsList[vis].isActive);
        EngineLoop.Step(GameScene.FrameTime);
        // After a tick, the visuals record's backing instance carries the machine's id and its
        // one-frame timer.
        Assert.Equal(chest.instanceId, list.visualsList[vis].backingInstance.myCommon.ID);
        Assert.Equal(GameLimits.DeltaTime, list.visualsList[vis].backingInstance.myCommon.timeSinceLastPortTypeChange, 4);

        Chest.EraseMachine(chest.index);
        // The freed visuals index is first in line for reuse.
        Assert.Equal(vis, list.availableVisualIndices.Peek());
        Assert.False(list.visualsList[vis].isActive);

        // The player's distance is recalculated once it has moved more than 3 units.
        list.UpdatePlayerPos();
        scene.player.transform.position += new Vector3(2f, 0f, 0f);
        list.UpdatePlayerPos();
        // After moving 2 units from the recorded position, the distance is below the threshold and
        // no update is flagged.
        Assert.False(list.shouldUpdatePlayerDistThisFrame);
        scene.player.transform.position += new Vector3(2f, 0f, 0f);
        list.UpdatePlayerPos();
        // The position recorded by the first call was kept, so 4 units in total have now been
        // moved and the update flag is set.
        Assert.True(list.shouldUpdatePlayerDistThisFrame);
    }

    // The manager's frame raises the refresher's events: the list follows the player.
    [Fact]
    public void ManagerFrameRefreshesThePlayerDistance()
    {
        Build(Smelter, 0);
        scene.player.transform.position = new Vector3(5f, 0f, 0f);
        EngineLoop.Step(GameScene.FrameTime);
        // One frame is enough to copy the player's hologram origin into the list.
        Assert.Equal(scene.player.GetHologramOrigin(), Smelter.GetTypedList().playerPos);
    }

    [Fact]
    public void GpuiLayersComeFromTheDefinitionAndTheSceneMaterials()
    {
        var mats = new[] { new Material(), new Material() };
        var mesh = new Mesh();
        var layer = new Dictionary<VisualsUpdateFrequency, List<(Mesh, Material)>>
        {
            [VisualsUpdateFrequency.OncePerSecond] = new List<(Mesh, Material)>()
        };
        // The smelter's definition gets one GPUI layer and one mesh, and brightMat 1 selects from
        // the scene material list.
        Smelter.myDef.gpuiInfo.gpuiRuntimeToBuild.Add(layer);
        Smelter.myDef.gpuiInfo.gpuiRuntimeMesh.Add(mesh);
        Smelter.myDef.myVisInfo.brightMat = 1;
        AssetLinkMono.matList.AddRange(mats);
        try
        {
            var list = Smelter.GetTypedList();
            // The single group wraps the very dictionary added above and is listed as dynamic,
            // with no static groups.
            Assert.Same(layer, Assert.Single(list.allGpuiForMachineType).meshesByFrequency);
            Assert.Same(list.allGpuiForMachineType[0], Assert.Single(list.dynamicGpuiForMachineType));
            Assert.Empty(list.staticGpuiForMachineType);
            // The layer's empty OncePerSecond list has been filled with the mesh paired with
            // mats[0].
            Assert.Equal((mesh, mats[0]), Assert.Single(layer[VisualsUpdateFrequency.OncePerSecond]));
            list.RefreshListRefs();
            // Refreshing the list refs does not add a second entry.
            Assert.Single(layer[VisualsUpdateFrequency.OncePerSecond]);
        }
        finally
        {
            AssetLinkMono.matList.Clear();
        }
    }

    // A reference to a freed slot that another machine took is stale; a machine drawn without a
    // prefab has no streamed instance; one without inventories still refreshes.
    [Fact]
    public void ListChecksHoldForStaleUndrawnAndEmptyMachines()
    {
        var list = Chest.GetTypedList();
        var chest = Build(Chest, 0);
        // The instance id is taken before erasing; VerifyIndex checks an index against such an id.
        uint id = list.GetCommonInfo(chest.index).instanceId;
        Assert.True(list.VerifyIndex(chest.index, id));
        Chest.EraseMachine(chest.index);
        var next = Build(Chest, 2);
        Assert.Equal(chest.index, next.index);
        // The slot index is reused but now holds a new id, so the old id fails.
        Assert.False(list.VerifyIndex(next.index, id));

        Assert.False(list.GetStreamedInstance(next.index, out _));
        // An empty inventory array must not break RefreshInventoryState; the test only needs the
        // call to return.
        list.GetIndex(next.index).myCommon.resHolders = new Inventory[0];
        list.RefreshInventoryState(next.index);
    }

    // Occlusion keeps the machines whose chunk is visible (the first two slots always count).
    [Fact]
    public void OcclusionDropsMachinesInHiddenChunks()
    {
        var list = Chest.GetTypedList();
        Build(Chest, 0);
        Build(Chest, 2);
        var hidden = Build(Chest, 4);
        var chunks = CullingChunkHelpers.IsChunkVisible;
        // A one-element array, zeroed and therefore all false, replaces the scene's visibility
        // flags; the old array is restored in finally.
        CullingChunkHelpers.IsChunkVisible = new Unity.Collections.NativeArray<bool>(1, Unity.Collections.Allocator.Persistent);
        try
        {
            list.ResetListOfNonOccludedMachines();
            // Of the three chests only two are listed, and the third is not among them.
            Assert.Equal(2, list.indicesVisibleNow.Count);
            Assert.DoesNotContain(hidden.index, list.indicesVisibleNow);
        }
        finally
        {
            CullingChunkHelpers.IsChunkVisible = chunks;
        }
    }

    [Fact]
    public void AxleLinksOnlyLiveConnectorMachines()
    {
        var a = Build(Chest, 0);
        var b = Build(Chest, 2);
        var smelter = Build(Smelter, 4);
        // Chest instances become connectors; the smelter's definition is left unchanged.
        Chest.instanceValue.types = MachineInstanceValueType.Connector;
        // The axle sits on chest a and has two connection slots.
        var axle = new AxleConnector { genericInstRef = a, connections = new AxleConnector.ConnectionInfo[2] };
        axle.RegisterForConnections();
        // This call names connection slot 0 by ref; the next call names slot 1 by its index.
        axle.UpdatePortReference(b, 1, ref axle.connections[0]);
        axle.UpdatePortReference(smelter, 0, 1);
        axle.SimUpdate();
        Assert.Equal(b, Assert.Single(axle.connectionGroup.connectedMachines));
        // One live link remains, and the group's ratio is 1.
        Assert.Equal(1f, axle.connectionGroup.connectionsRatio);
        // The smelter is no connector: its link is dropped.
        Assert.Equal(-1, axle.connections[1].connectedMachinePortNumber);

        // With b erased, refreshing slot 0 from its stale ref clears the link and leaves the group
        // with no connected machines.
        Chest.EraseMachine(b.index);
        axle.UpdatePortReference(b, 1, ref axle.connections[0]);
        axle.SimUpdate();
        Assert.Equal(-1, axle.connections[0].connectedMachinePortNumber);
        Assert.Null(axle.connectionGroup.connectedMachines);
    }
}

// Tables and rules that need no scene: capability flags, snap box, face and port
// geometry, baked matrices, axle efficiency, hologram variations.
public class MachineTableTests
{
    [Theory]
    [InlineData(MachineTypeEnum.WATER_PUMP, false, false, false, false, false)]
    [InlineData(MachineTypeEnum.SMELTER, true, true, true, true, true)]
    [InlineData(MachineTypeEnum.CHEST, true, true, true, false, true)]
    [InlineData(MachineTypeEnum.SPLITTER, true, true, false, false, true)]
    [InlineData(MachineTypeEnum.NONE, true, false, false, false, false)]
    public void CommonInfoCapabilityFlags(MachineTypeEnum type, bool rotate, bool erase, bool inventory, bool recipe, bool massCollect)
    {
        // The flags follow the type alone: WATER_PUMP allows none of them, while NONE still allows
        // rotation.
        var common = new CommonMachineInfo { typeIndex = type };
        Assert.Equal((rotate, erase, inventory, recipe, massCollect),
            (common.canRotate, common.canErase, common.canModifyInventory, common.canModifyRecipe, common.canMassCollect));
    }

    [Theory]
    [InlineData(0, false, SnapBoxEdge.None)]
    [InlineData(1, true, SnapBoxEdge.MinYBackMinZ)]
    [InlineData(2, true, SnapBoxEdge.MinYMinZBack)]
    [InlineData(3, true, SnapBoxEdge.MinYMinZ)]
    [InlineData(5, false, SnapBoxEdge.None)]
    [InlineData(7, false, SnapBoxEdge.None)]
    public void SnapBoxRampTable(int variation, bool ramp, SnapBoxEdge edge)
    {
        // A default box answers from the ramp table: variations 1 to 3 are ramps, each with its
        // removed edge, while 0, 5 and 7 are not.
        var box = new BakedSnapBoxData();
        Assert.Equal((ramp, edge), (box.IsRamp(variation), box.GetRampRemovedEdge(variation)));
    }

    [Fact]
    public void SnapBoxRampNormalsAndCasts()
    {
        // The eight vertices come from the baker's half-ramp set.
        var box = new BakedSnapBoxData { vertices = Enumerable.Range(0, 8).Select(i => SnappingBoxBaker.halfRampVertexCollection[i]).ToArray() };
        Assert.Equal(new Vector3(0f, 0.923f, 0.385f), box.GetRampNormal(2));
        // 8 lies past the table and 0 is no ramp, and each throws CommonReturnException.
        Assert.Throws<CommonReturnException>(() => box.IsRamp(8));
        Assert.Throws<CommonReturnException>(() => box.GetRampNormal(0));

        // Straight down onto a full box at (0, 0, 0): the top face at height 1, normal up.
        Assert.True(box.FaceCheckCast(Vector3.zero, new Vector3(0.1f, 5f, 0.1f), Vector3.down, out var hit, out var normal, 0));
        Assert.Equal(1f, hit.y, 4);
        Assert.Equal(1f, normal.y, 4);
        // A downward ray starting 3 units off in x misses the box.
        Assert.False(box.FaceCheckCastNew(Vector3.zero, new Vector3(3f, 5f, 0f), Vector3.down, out _, out _));
    }

    /// <summary>
    /// In every row, the fallback is the direction opposite the chosen one.
    /// </summary>
    [Theory]
    [InlineData(0.7f, 0.3f, FacePlaneSliceDirection.Right, FacePlaneSliceDirection.Left)]
    [InlineData(0.3f, 0.3f, FacePlaneSliceDirection.Left, FacePlaneSliceDirection.Right)]
    [InlineData(1.5f, 0.3f, FacePlaneSliceDirection.Down, FacePlaneSliceDirection.Up)]
    [InlineData(1.5f, 1.5f, FacePlaneSliceDirection.Left, FacePlaneSliceDirection.Right)]
    [InlineData(0.3f, 1.5f, FacePlaneSliceDirection.Down, FacePlaneSliceDirection.Up)]
    [InlineData(1f, 1f, FacePlaneSliceDirection.Down, FacePlaneSliceDirection.Up)]
    public void FaceSliceDirectionOnATwoByTwoFace(float x, float y, FacePlaneSliceDirection dir, FacePlaneSliceDirection fallback)
    {
        var face = new BakedFaceData { xSize = 2, ySize = 2 };
        face.GetHitSliceDirection(new Vector2(x, y), 0.5f, 0.5f, out var d, out var f);
        Assert.Equal((dir, fallback), (d, f));
    }

    [Fact]
    public void FacePickedByNormal()
    {
        var baked = ScriptableObject.CreateInstance<BakedMachineData>();
        baked.faceData = new[] { new BakedFaceData { normal = Vector3.up, rightDir = Vector3.right }, new BakedFaceData { normal = Vector3.forward } };
        // The up query matches the up face; a query along +x matches neither normal and returns
        // the forward face.
        Assert.True(baked.GetFace(new Vector3(0, 5, 0), out var face));
        Assert.Equal(Vector3.up, face.normal);
        baked.GetFace(new Vector3(1, 0, 0), out face);
        Assert.Equal(Vector3.forward, face.normal);
        // The up face's rightDir, turned by -90 degrees of yaw, becomes forward.
        Assert.Equal(Vector3.forward, baked.faceData[0].GetDirectionVector(FacePlaneSliceDirection.Right, Quaternion.Euler(0, -90, 0)), new Vector3Comparer());
        baked.faceData = new BakedFaceData[0];
        // An empty face table throws rather than returning false.
        Assert.Throws<CommonReturnException>(() => baked.GetFace(Vector3.up, out _));
    }

    [Theory]
    [InlineData(0, 1, 0, -1)]
    [InlineData(90, -1, 0, 0)]
    [InlineData(180, 0, 0, 3)]
    [InlineData(270, 3, 0, 1)]
    public void PortOffsetTurnsWithTheMachine(int yaw, int x, int y, int z)
    {
        // Port (1, 2, -1) on a 2×1×3 machine: the offset is (1, 2, -1) at yaw 0 and (-1, 2, 0) at
        // yaw 90, and the attach position has y set to 0.
        var port = new PortInfo { pos = new Vector3Int(1, 2, -1) };
        var dims = new Vector3Int(2, 1, 3);
        Assert.Equal(new Vector3Int(x, 2, z), port.GetOffset(yaw, dims));
        Assert.Equal(new Vector3Int(x, 0, z), port.GetHVCAttachPos(yaw, dims));
        // The port's rotation is 180 for these dims, whatever the row's yaw.
        Assert.Equal(180, port.GetRotation(dims));
    }

    [Theory]
    [InlineData(100f, 50f, 0.8f, 0.4f)]
    [InlineData(0f, 50f, 0.8f, 0.8f)]
    public void AxleEfficiencyIsProductionOverDemand(float demand, float production, float ratio, float expected)
    {
        // Rows: 50 produced over 100 demanded halves the 0.8 ratio to 0.4; with zero demand the
        // ratio comes back unchanged.
        var group = new AxleConnector.ConnectionGroup { torqueDemand = demand, torqueProduction = production };
        Assert.Equal(expected, group.GetEfficiencyMultiplier(ratio), 4);
    }

    [Fact]
    public void HologramVariationShowsOnlyItsRenderers()
    {
        var obj = new GameObject("Hologram");
        var r0 = obj.AddComponent<MeshRenderer>();
        var r1 = new GameObject("Part").AddComponent<MeshRenderer>();
        var preview = obj.AddComponent<HologramPreviewVariations>();
        preview.variationGroups = new[]
        {
            new HologramPreviewVariations.VariationGroup { renderers = new Renderer[] { r0 } },
            new HologramPreviewVariations.VariationGroup { renderers = new Renderer[] { r1 } },
        };
        // Selecting a variation enables its group's renderers and disables those of the other
        // group.
        preview.SetVariation(1);
        Assert.Equal((false, true), (r0.enabled, r1.enabled));
        preview.SetVariation(0);
        Assert.Equal((true, false), (r0.enabled, r1.enabled));
    }

    [Fact]
    public void BakedMatricesWriteBackAndQueueOutlines()
    {
        var baked = ScriptableObject.CreateInstance<BakedMachineData>();
        // The single matrix record reads runtime entry 1 and is listed for forced update, so the
        // one forced transform gets (1, 2, 3).
        baked.matrices = new[] { new MatrixInstData { dynamicRead = 1 } };
        baked.forceUpdateIndices = new[] { 0 };
        var forced = new GameObject("Forced").transform;
        baked.WriteToTransforms(new[] { Matrix4x4.identity, Matrix4x4.TRS(new Vector3(1, 2, 3), Quaternion.identity, Vector3.one) }, new List<Transform> { forced });
        Assert.Equal(new Vector3(1, 2, 3), forced.localPosition);

        var machine = new GameObject("Machine");
        machine.transform.position = new Vector3(10, 0, 0);
        var parts = new[] { new GameObject("P0").transform, new GameObject("P1").transform };
        machine.AddComponent<AdvancedMachinePrefabInstancing>().allRefTransforms.arr = parts;
        // The static group list is replaced by one group, whose dirty flag is checked below.
        PrefabInstancingManager.allSubTransformGroups = new List<PrefabInstancingManager.SubTransformGroup> { new PrefabInstancingManager.SubTransformGroup() };
        // Part 1 of group 0 is marked both dirty and outlined; part 0 is neither.
        var marked = new[] { new SerializableArray<bool> { arr = new[] { false, true } } };
        var data = new MachineMatrixData
        {
            instRef = new GenericMachineInstanceRef { refGameObj = machine },
            subGroupIndexer = new[] { 0 },
            isActivelyDirty = new[] { true },
            dirtyIndices = marked,
            outlined = new MachineMatrixData.OutlineData { markedGroupIndices = new[] { true }, usedSubGroupIndices = marked },
        };
        var runtime = new[] { Matrix4x4.identity, Matrix4x4.TRS(new Vector3(4, 5, 6), Quaternion.Euler(0, 90, 0), Vector3.one) };
        baked.UpdateWorldMatrices(data, ref runtime);
        // Only the marked part moves, to the runtime matrix's (4, 5, 6); part 0 stays at the
        // origin. The group is flagged dirty.
        Assert.Equal(new Vector3(4, 5, 6), parts[1].position, new Vector3Comparer());
        Assert.Equal(Vector3.zero, parts[0].position);
        Assert.True(PrefabInstancingManager.allSubTransformGroups[0].isDirty);

        // Part 1 of group 0 reads outline entry 1 and queues one draw per listed mesh, in world space.
        baked.outlineInfo = Enumerable.Range(0, 32).Select(i => new OutlineRenderingInfo { relativePartIndices = new[] { 0, 1 }, meshes = new Mesh[2], materials = new Material[2] }).ToList();
        AdvancedMachinePrefabInstancing.completeRenderingList.Clear();
        baked.RenderOutline(ref runtime, ref data);
        Assert.Equal(2, AdvancedMachinePrefabInstancing.completeRenderingList.Count);
        // The draw matrix adds the machine's (10, 0, 0) to the part's (4, 5, 6), giving (14, 5,
        // 6).
        Assert.Equal(new Vector3(14, 5, 6), (Vector3)AdvancedMachinePrefabInstancing.completeRenderingList[0].matrix.GetColumn(3), new Vector3Comparer());
    }

    class Vector3Comparer : IEqualityComparer<Vector3>
    {
        /// <summary>
        /// Vectors count as equal when less than 1e-4 units apart, that is, when the squared
        /// distance is under 1e-8.
        /// </summary>
        public bool Equals(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-8f;

        /// <summary>
        /// A constant hash sends every pair to Equals, which an approximate comparison needs.
        /// </summary>
        public int GetHashCode(Vector3 v) => 0;
    }
}
