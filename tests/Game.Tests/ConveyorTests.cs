using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

using Shape = ConveyorInstance.BeltShape;

// Belt chains placed through the belt builder and the build call, items carried along
// them and taken off, hubs, deconstruct, save and load, ghost belts, holograms and build effect.
public class ConveyorTests : ConsoleTest
{
    static ConveyorDefinition Def => (ConveyorDefinition)GameDefines.instance.buildableResources.First(b => b is ConveyorDefinition);

    static ConveyorBuilder Builder => (ConveyorBuilder)PBuilderManager.instance.ConveyorBuilder;

    static ref ConveyorInstance BeltAt(int x, int y, int z)
    {
        return ref ConveyorInstance.Belt(ConveyorInstance.BeltAt(Def, new Vector3Int(x, y, z)));
    }

    static bool HasBelt(int x, int y, int z)
    {
        return ConveyorInstance.BeltAt(Def, new Vector3Int(x, y, z)).IsValid;
    }

    // One run per chain: start, yaw, shape, count (height for a vertical belt).
    static bool Build(params ConveyorBuildInfo.ChainData[] chains)
    {
        return ConveyorBuilder.Build(new ConveyorBuildInfo { chainData = chains.ToList() }, false, true);
    }

    static ConveyorBuildInfo.ChainData Run(int x, int y, int z, int rotation, Shape shape = Shape.Straight, int count = 1, int height = 0, int topYawRot = 0)
    {
        return new ConveyorBuildInfo.ChainData { start = new Vector3Int(x, y, z), rotation = rotation, shape = shape, count = count, height = height, topYawRot = topYawRot };
    }

    static void Steps(int frames, float dt = 0.1f)
    {
        for (int i = 0; i < frames; i++)
            EngineLoop.Step(dt);
    }

    // The player places a chain with a turn; an item put on its start comes off its end
    // after the frames its length at belt speed takes.
    [Fact]
    public void PlacedChainCarriesAnItemToItsEnd()
    {
        Run("add ConveyorBelt 20");
        var builder = Builder;
        builder.OnShow();
        builder.UpdateStartPoint(new Vector3(0.5f, 0f, 0.5f));
        Assert.False(builder.OnBuildPress());
        builder.UpdateEndPoint(new Vector3Int(2, 0, 2));
        EngineLoop.Step(0.2f);
        builder.OnUpdate();
        Assert.Equal(5, builder.currentNumUnits);
        Assert.Equal(4, builder.curBeltPreviews.perTypeCount[(int)Shape.Straight]);
        Assert.Equal(1, builder.curBeltPreviews.perTypeCount[(int)Shape.Counterclockwise]);
        Assert.True(builder.OnBuildPress());
        Assert.Equal(15, Count("ConveyorBelt"));

        Assert.Equal(Shape.Straight, BeltAt(0, 0, 0).beltShape);
        Assert.Equal(Shape.Counterclockwise, BeltAt(2, 0, 0).beltShape);
        Assert.Equal(Shape.Straight, BeltAt(2, 0, 2).beltShape);

        int ore = TestScene.Id("IronOre");
        ref var first = ref BeltAt(0, 0, 0);
        Assert.True(first.funcStruct.addResources(ref first, ore, out int remainder, 1));
        Assert.Equal(0, remainder);
        // 4 straight belts and a turn at 1 voxel a second: 4.77 s, so 48 frames of 0.1 s.
        Steps(47);
        ref var last = ref BeltAt(2, 0, 2);
        Assert.True(last.curResCount == 0 || last.curResPositions[0].beltPos < 1f);
        Steps(1);
        Assert.Equal(1, last.curResCount);
        Assert.Equal(1f, last.curResPositions[0].beltPos);
        Assert.True(last.funcStruct.takeAvailableRes(ref last, out var stack, new Vector3Int(2, 0, 2), -1, 1));
        Assert.Equal(new ResourceStack(ore, 1), stack);
        Assert.Equal(0, last.curResCount);
    }

    // Items keep the minimum gap, across belts too; a full belt takes no more.
    [Fact]
    public void ItemsKeepTheirSpacingAndAFullChainRefusesMore()
    {
        Assert.True(Build(Run(0, 0, 0, 90, Shape.Straight, 2)));
        int ore = TestScene.Id("IronOre");
        int added = 0;
        for (int i = 0; i < 10; i++)
        {
            if (ConveyorInstance.AddResources(ref BeltAt(0, 0, 0), ore, out _))
                added++;
            Steps(5);
        }
        Steps(50);
        ref var first = ref BeltAt(0, 0, 0);
        ref var second = ref BeltAt(1, 0, 0);
        var positions = first.curResPositions.Take(first.curResCount).Select(r => r.beltPos)
            .Concat(second.curResPositions.Take(second.curResCount).Select(r => r.beltPos + 1f)).ToList();
        Assert.Equal(added, positions.Count);
        Assert.Equal(5, added);
        for (int i = 1; i < positions.Count; i++)
            Assert.True(positions[i] - positions[i - 1] >= ConveyorResourceManager.MIN_RESOURCE_SEPARATION - 1e-4f);
        Assert.False(ConveyorInstance.AddResources(ref first, ore, out int remainder));
        Assert.Equal(1, remainder);
        Assert.Equal(2, ConveyorInstance.PeekResourcesToTake(ref first)[0].count);
    }

    // A flat belt turns toward the belt feeding it: from the right of its way out it turns
    // clockwise, from the left counterclockwise, from behind it stays straight.
    [Theory]
    [InlineData(1, 0, 270, Shape.Clockwise)]
    [InlineData(-1, 0, 90, Shape.Counterclockwise)]
    [InlineData(0, -1, 0, Shape.Straight)]
    public void TurnDirectionFollowsTheFeedingSide(int feederX, int feederZ, int feederYaw, Shape expected)
    {
        Assert.True(Build(Run(0, 0, 0, 0, Shape.Clockwise)));
        Assert.True(Build(Run(feederX, 0, feederZ, feederYaw)));
        ref var belt = ref BeltAt(0, 0, 0);
        Assert.Equal(expected, belt.beltShape);
        Assert.True(belt.canUseInputRef);
        Assert.Equal(ConveyorInstance.BeltAt(Def, new Vector3Int(feederX, 0, feederZ)), belt.mainInputRef.machineRef);
        Assert.Equal(belt.commonInfo.myGenericRef, BeltAt(feederX, 0, feederZ).mainOutputRef.machineRef);
    }

    // A chain placed to a higher end climbs on ramps, a vertical belt lifts to a belt
    // beside its top; both link to the next belt and carry items up.
    [Fact]
    public void RampsAndVerticalBeltsLinkAcrossLevels()
    {
        Run("add ConveyorBelt 20");
        var builder = Builder;
        builder.OnShow();
        builder.UpdateStartPoint(new Vector3(0.5f, 0f, 0.5f));
        builder.OnBuildPress();
        builder.UpdateEndPoint(new Vector3Int(3, 2, 0));
        Assert.True(builder.OnBuildPress());
        Assert.Equal(new[] { Shape.Up, Shape.Up, Shape.Straight, Shape.Straight },
            new[] { BeltAt(0, 0, 0).beltShape, BeltAt(1, 1, 0).beltShape, BeltAt(2, 2, 0).beltShape, BeltAt(3, 2, 0).beltShape });
        Assert.Equal(ConveyorInstance.BELT_RAMP_LENGTH, BeltAt(0, 0, 0).myLength);
        Assert.Equal(ConveyorInstance.BeltAt(Def, new Vector3Int(1, 1, 0)), BeltAt(2, 2, 0).mainInputRef.machineRef);

        var lift = new ConveyorBuildInfo { chainData = new List<ConveyorBuildInfo.ChainData> { Run(0, 0, 5, 0, Shape.Vertical, 1, 3, 90), Run(1, 2, 5, 90) } };
        Assert.Equal(4, lift.GetQuantityToBuild());
        Assert.True(ConveyorBuilder.Build(lift, true, false));
        Assert.Equal(12, Count("ConveyorBelt"));
        ref var vertical = ref BeltAt(0, 1, 5);
        Assert.Equal(3f, vertical.myLength);
        vertical.GetMinMaxBeltRangeForPosition(new Vector3Int(0, 1, 5), out float min, out float max);
        Assert.Equal((1f, 2f), (min, max));
        Assert.Equal(vertical.commonInfo.myGenericRef, BeltAt(1, 2, 5).mainInputRef.machineRef);

        int ore = TestScene.Id("IronOre");
        ConveyorInstance.AddResources(ref BeltAt(0, 0, 0), ore, out _);
        ConveyorInstance.AddResources(ref vertical, ore, out _);
        Steps(50);
        Assert.Equal(1, BeltAt(3, 2, 0).curResCount);
        Assert.Equal(1, BeltAt(1, 2, 5).curResCount);
    }

    // A belt fed from two sides becomes a hub (with auto hubs on); it takes from its two
    // inputs in turn and gives to its one output.
    [Fact]
    public void HubTakesFromItsInputsInTurn()
    {
        Assert.True(Build(Run(-1, 0, 0, 90), Run(1, 0, 0, 270)));
        var hubInfo = new ConveyorBuildInfo { chainData = new List<ConveyorBuildInfo.ChainData> { Run(0, 0, 0, 0) }, autoHubsEnabled = true };
        Assert.True(ConveyorBuilder.Build(hubInfo, false, true));
        Assert.True(Build(Run(0, 0, 1, 0)));
        ref var hub = ref BeltAt(0, 0, 0);
        Assert.True(hub.isHub);
        hub.GetHubConnectionCounts(out int inputs, out int outputs);
        Assert.Equal((2, 1), (inputs, outputs));

        int ore = TestScene.Id("IronOre"), brick = TestScene.Id("Biobrick");
        ConveyorInstance.AddResources(ref BeltAt(-1, 0, 0), ore, out _, 2);
        ConveyorInstance.AddResources(ref BeltAt(1, 0, 0), brick, out _, 2);
        Steps(40);
        ref var output = ref BeltAt(0, 0, 1);
        Assert.Equal(3, output.curResCount);
        var types = output.curResPositions.Take(3).Select(r => r.resType).ToArray();
        Assert.NotEqual(types[0], types[1]);
        Assert.NotEqual(types[1], types[2]);
    }

    // Erasing a belt gives its items to the player and unlinks the belt before it.
    [Fact]
    public void DeconstructReturnsTheItemsAndUnlinks()
    {
        Assert.True(Build(Run(0, 0, 0, 90, Shape.Straight, 2)));
        int ore = TestScene.Id("IronOre");
        ConveyorInstance.AddResources(ref BeltAt(1, 0, 0), ore, out _, 2);
        int before = Count("IronOre");
        var second = ConveyorInstance.BeltAt(Def, new Vector3Int(1, 0, 0));
        second.list.GetSourceDef().EraseMachine(second.index);
        Assert.Equal(before + 2, Count("IronOre"));
        Assert.False(HasBelt(1, 0, 0));
        Assert.False(BeltAt(0, 0, 0).canUseOutputRef);
    }

    // A save keeps each belt's shape and items; loading it in a new world links them again.
    [Fact]
    public void SaveAndLoadKeepShapesAndItems()
    {
        Assert.True(Build(Run(0, 0, 0, 90, Shape.Straight, 2), Run(2, 0, 0, 0)));
        int ore = TestScene.Id("IronOre");
        ConveyorInstance.AddResources(ref BeltAt(2, 0, 0), ore, out _, 2);
        var save = new SaveState();
        MachineManager.instance.SaveAll(save);

        TestScene.Load();
        foreach (var data in save.MachineLists[(int)MachineTypeEnum.CONVEYOR])
            Assert.True(Def.BuildGenericInstanceFromSave(data).IsValid);
        ref var turn = ref BeltAt(2, 0, 0);
        Assert.Equal(Shape.Counterclockwise, turn.beltShape);
        Assert.Equal(2, turn.curResCount);
        Assert.Equal(ConveyorResourceManager.MIN_RESOURCE_SEPARATION, turn.curResPositions[1].beltPos, 4);
        Assert.Equal(ConveyorInstance.BeltAt(Def, new Vector3Int(1, 0, 0)), turn.mainInputRef.machineRef);
    }

    // The placement keeps to the player's belts and to free voxels; cancel drops the chain.
    [Fact]
    public void PlacementNeedsBeltsAndFreeVoxelsAndCancels()
    {
        var builder = Builder;
        builder.OnShow();
        builder.UpdateStartPoint(new Vector3(0.5f, 0f, 0.5f));
        builder.OnBuildPress();
        builder.UpdateEndPoint(new Vector3Int(0, 0, 3));
        Assert.False(builder.OnBuildPress());
        Assert.False(HasBelt(0, 0, 0));

        Run("add ConveyorBelt 10");
        Assert.True(Build(Run(0, 0, 2, 90)));
        builder.UpdateEndPoint(new Vector3Int(0, 0, 3));
        Assert.False(builder.canBuildHere);
        Assert.False(builder.OnBuildPress());
        Assert.True(builder.OnCancel());
        Assert.Equal(1, builder.curBeltCount);
        Assert.False(builder.OnCancel());
    }

    // The chain as a network build, built from that data once; other players' ghost belts
    // come and go by their id.
    [Fact]
    public void NetworkBuildInfoAndGhostBelts()
    {
        var builder = Builder;
        builder.OnShow();
        builder.UpdateStartPoint(new Vector3(0.5f, 0f, 0.5f));
        builder.OnBuildPress();
        builder.UpdateEndPoint(new Vector3Int(3, 0, 0));
        var info = (ConveyorBuildInfo)builder.GenerateNetworkData().buildInfo;
        Assert.Single(info.chainData);
        Assert.Equal(4, info.GetQuantityToBuild());
        Assert.True(builder.BuildFromNetworkData(info, false));
        Assert.True(HasBelt(3, 0, 0));
        Assert.False(builder.BuildFromNetworkData(info, false));

        var ghosts = new[] { Shape.Straight, Shape.Clockwise, Shape.Straight }
            .Select((shape, i) => new ConveyorBuilder.TempBeltData { pos = new Vector3Int(i, 0, 9), shape = shape }).ToArray();
        builder.UpdateNetworkTempBelts(new TempConveyorInfo { netId = "p2", beltData = ghosts, numBelts = 3, isValidBuild = true });
        var previews = builder.networkVisuals["p2"];
        Assert.Equal(2, previews.perTypeCount[(int)Shape.Straight]);
        Assert.Equal(StreamedHologramData.MaterialType.OutOfInventory, previews.perTypeList[(int)Shape.Clockwise][0].mode);
        builder.UpdateNetworkTempBelts(new TempConveyorInfo { netId = "p2", numBelts = 0 });
        Assert.False(builder.networkVisuals.ContainsKey("p2"));
    }

    // A belt hologram shows its shape's visuals where it stands; the build effect plays this
    // belt's slice of the chain and ends with the preview; items on belts get drawn positions.
    [Fact]
    public void HologramBuildEffectAndItemVisuals()
    {
        var holo = (ConveyorHologramData)Def.GenerateUnbuiltHologramData();
        holo.curShape = Shape.Clockwise;
        holo.position = new Vector3(1f, 0f, 0f);
        holo.rotation = Quaternion.Euler(0f, 90f, 0f);
        holo.GetNewHologramPreview();
        var visuals = holo.conveyorPrefab.GetComponentInChildren<BeltShapeVisuals>();
        Assert.Equal(Shape.Clockwise, visuals.beltShape);
        Assert.True(visuals.hasHologramPreview);
        visuals.GetHologramTRSMatrix(out var matrix);
        Assert.Equal(new Vector3(1f, 0f, 0f), (Vector3)matrix.GetColumn(3));

        holo.numBelts = 4;
        holo.beltIndex = 1;
        holo.Build();
        var effect = visuals.GetComponent<BeltBuildEffect>();
        Assert.Equal((0.25f, 0.5f), (effect.startProgress, effect.endProgress));
        int tick = 0;
        while (holo.BuildLoop(0, ++tick)) { }
        Assert.Equal(60, tick);
        Assert.True(effect.playedComplete && effect.playedDrop);
        Assert.False(visuals.hasHologramPreview);
        Assert.False(holo.conveyorPrefab.gameObject.activeSelf);

        Assert.True(Build(Run(0, 0, 0, 0)));
        ConveyorInstance.AddResources(ref BeltAt(0, 0, 0), TestScene.Id("IronOre"), out _);
        Steps(20);
        var drawn = ConveyorResourceManager.instance.resVisuals[BeltAt(0, 0, 0).commonInfo.index].Single();
        Assert.Equal(new Vector3(0.5f, ConveyorInstance.BASE_HEIGHT_OFFSET, 1f), drawn.position);
    }
}
