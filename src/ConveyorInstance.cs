/*
 * Holds one conveyor belt's state and behavior: its shape, its path length, the items on it as
 * positions along the path sorted from start to end, and its links to a feeding and a receiving
 * belt or, for a hub, to its side belts. SimUpdate moves items forward while keeping their
 * spacing, hands the front item to an intake port, and pulls new items in at the start.
 * RefreshShape picks the shape from the neighbors, which it finds through BeltAt's voxel lookup,
 * and sets the links. With force set it also calls PropagateShapeChanges, whose unforced neighbor
 * refreshes stop one ring out. RefreshOrientation turns the shape into the output voxel, the
 * occupied voxels and a cubic Bezier path used to draw the items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct ConveyorInstance : IMachineInstance<ConveyorInstance, ConveyorDefinition> {
    public GridInfo gridInfo;

    public PowerInfo powerInfo;

    public CommonMachineInfo commonInfo;

    public MachineRotationState rotationState;

    public MachineUpgradeState upgradeState;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    [UnscopedRef]
    public ref MachineRotationState rotation => ref rotationState;

    public MachineUpgradeState upgrade => upgradeState;

    /// <summary>
    /// One simulation tick of the belt: its items move along it.
    /// </summary>
    public void UpdateMachine(ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> visData, bool shouldElapseTime, out bool wasJustRebuilt) {
        // wasJustRebuilt is always false for belts. Items move only when time elapses, by the
        // frame's Time.deltaTime, but the visuals are recorded on every call.
        wasJustRebuilt = false;
        if (shouldElapseTime)
            SimUpdate(Time.deltaTime);
        ConveyorDefinition.UpdateStreamedVisuals(ref this, ref visData, Time.deltaTime);
    }

    /// <summary>
    /// Items on a removed belt are lost: there is no world to drop them into.
    /// </summary>
    public void DropResources() {
        curResCount = 0;
    }

    public ConveyorDefinition _myDef;

    public float beltSpeed;

    public BeltData beltData;

    public BeltShape beltShape;
    public enum BeltShape {
        // New shapes
        Straight,
        Clockwise,
        Counterclockwise,
        Up,
        Down,
        Hub,
        Vertical,
        // Leave at end
        NumTypes
    }

    /// <summary>
    /// Length of the item path: 1 for straight and hub, a fixed constant for curves and ramps, or
    /// the vertical height with a minimum of 1. Positions run from 0 at the input to myLength at
    /// the output, and may pass myLength while an item waits for the next belt.
    /// </summary>
    public float myLength;

    public const float BELT_CURVED_LENGTH = 0.766942f;

    public const float BELT_RAMP_LENGTH = 1.434535f;

    /// <summary>
    /// The voxel this belt delivers into. RefreshOrientation recomputes it from the shape, yaw,
    /// height and top yaw.
    /// </summary>
    public Vector3Int outputPosition;

    // The current machine resources we're carrying
    public int curResCount;

    /// <summary>
    /// Kept in ascending beltPos order: index 0 is nearest the input and curResCount - 1 is the
    /// front item. SimUpdate, FindInserterDropSpot, AddResAt and FlipBelt all keep this order.
    /// </summary>
    public ResTransportData[] curResPositions;

    /// <summary>
    /// isRamp mirrors whether the shape is Up or Down and is set by SetBeltShape. changedShape is
    /// set there on a real shape change and cleared by the definition's visual update.
    /// </summary>
    public bool isRamp;
    public bool changedShape;

    // Connections
    public int beltIndex;

    // This is the belt index including all heights of upwards and downwards facing conveyors. We keep both so that our upwards
    // conveyors retain their beltIndex information but can still treat the subchain as if it had the vertical conveyors
    // in it.
    public int beltIndexWithHeights;

    public int numBelts;

    public bool buildBackwards;

    // Hub information
    public enum HubConnType {
        None,
        Input,
        Output
    }

    /// <summary>
    /// Number of used entries in the parallel arrays hubConns and hubStates.
    /// </summary>
    public int numHubConns;

    public ConveyorConnection[] hubConns;

    public HubConnType[] hubStates;

    /// <summary>
    /// Round-robin cursor into hubConns for the next input SimUpdate takes from; nextGiveIndex is
    /// the matching cursor for outputs. RefreshHubConnections resets either cursor to 0 when it
    /// falls outside the connections.
    /// </summary>
    public int nextTakeIndex;

    public int nextGiveIndex;

    /// <summary>
    /// Used for figuring out logic when switching belt shapes
    /// </summary>
    public bool inputBottom;

    /// <summary>
    /// If this is a vertical belt, the total height the belt should go. Can be negative.
    /// </summary>
    public int verticalHeight;

    /// <summary>
    /// If this is a vertical belt, the current yaw hub output should be when going to the next subchain.
    /// </summary>
    public int topYawRot;

    /// <summary>
    /// mainOutputRef is the belt or port that items go to, and mainInputRef is the one they come
    /// from. The canUse flags decide whether each is used: a disconnect clears the flag but leaves
    /// the stored ref.
    /// </summary>
    public ConveyorConnection mainOutputRef;

    public ConveyorConnection mainInputRef;

    public bool canUseOutputRef;

    public bool canUseInputRef;

    /// <summary>
    /// These three accessors act on the instance passed in, not on this one, and return refs into
    /// its common info.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ConveyorInstance inst) {
        return ref inst.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref ConveyorInstance inst) {
        return ref inst.commonInfo.myGrid;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ConveyorInstance inst) {
        return ref inst.commonInfo.myPowerInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() {
        return commonInfo.myGrid;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) {
        commonInfo.myGrid = newGridInfo;
    }

    public int numInventories {
        // Items ride on the belt itself, not in an inventory.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return 0; }
    }

    public float curEfficiency {
        // Belts run without power.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return 1f; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) {
        commonInfo.refGameObj = obj;
    }

    public bool isHub {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return beltShape == BeltShape.Hub; }
    }

    public bool isVerticalBelt {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return beltShape == BeltShape.Vertical; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt) {
        float sep = ConveyorResourceManager.MIN_RESOURCE_SEPARATION;
        // The front item may run past the end only into a belt that pulls it off; it keeps its
        // gap to that belt's first item.
        float limit = myLength;
        // With a belt ahead, the front item may overhang by that belt's free start minus the
        // separation. A length of 1, a next belt whose first item is at 0.3 and a separation of
        // 0.25 allow the front item up to 1.05.
        if (canUseOutputRef && mainOutputRef.IsConveyor())
            limit = myLength + Belt(mainOutputRef.machineRef).GetSpacingBefore() - sep;
        // Walks from the front item back, so each item's limit is the new position of the item
        // ahead of it minus the separation.
        for (int i = curResCount - 1; i >= 0; i--) {
            float target = Mathf.Min(curResPositions[i].beltPos + beltSpeed * dt, limit);
            // An item never moves backward, even when its limit lies behind it, for example after
            // a shape change or when the belt ahead has filled.
            if (target > curResPositions[i].beltPos)
                curResPositions[i].beltPos = target;
            limit = curResPositions[i].beltPos - sep;
        }
        // Only a port output takes the front item here. It gets the item once the item's position
        // reaches myLength, along with how far it has gone past the end.
        if (canUseOutputRef && mainOutputRef.IsPort() && curResCount > 0) {
            var front = curResPositions[curResCount - 1];
            if (front.beltPos >= myLength && mainOutputRef.TryHandleOutgoingIntoIntakePort(front.resType, front.beltPos - myLength))
                RemoveResAt(curResCount - 1);
        }
        // Items come in at the start, behind the first item.
        float maxPos = curResCount > 0 ? curResPositions[0].beltPos - sep : myLength;
        if (isHub) {
            int takeIndex = GetValidHubInputIndex(nextTakeIndex);
            // A hub takes from one input per update, and only when it has room at its start. The
            // cursor moves past the input used: with 3 connections, cursor 2 and input 0 used, the
            // next search starts at 1.
            if (takeIndex >= 0 && maxPos >= 0f) {
                hubConns[takeIndex].TryHandleIncomingFromConnectedOutputPort(maxPos, ref this);
                nextTakeIndex = (takeIndex + 1) % numHubConns;
            }
        }
        else if (canUseInputRef)
            mainInputRef.TryHandleIncomingFromConnectedOutputPort(maxPos, ref this);
    }

    /// <summary>
    /// Peek counts without clearing, while the deconstruct and take functions clear the belt. None
    /// of the three counts the belt itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ConveyorInstance me) {
        return me.TakeAll(true, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> PeekResourcesToTake(ref ConveyorInstance me) {
        return me.TakeAll(false, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> TakeAll(ref ConveyorInstance me) {
        return me.TakeAll(true, false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> TakeAll(bool shouldTake, bool includeRootObj) {
        // Groups items by resource id in order of first appearance: items A, B, A give the stacks
        // (A, 2) and (B, 1).
        var stacks = new List<ResourceStack>();
        for (int i = 0; i < curResCount; i++) {
            int resId = curResPositions[i].resType;
            int at = stacks.FindIndex(s => s.resId == resId);
            if (at < 0)
                stacks.Add(new ResourceStack(resId, 1));
            else
                stacks[at] = new ResourceStack(resId, stacks[at].count + 1);
        }
        // includeRootObj adds a stack of one with the belt definition's own id.
        if (includeRootObj)
            stacks.Add(new ResourceStack(_myDef.uniqueID, 1));
        // Taking only resets the count; the array slots keep their old data until they are
        // overwritten.
        if (shouldTake)
            curResCount = 0;
        return stacks;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TakeAvailableRes(ref ConveyorInstance me, out ResourceStack stack, in Vector3Int posToRemoveFrom, int filterType, int maxCount) {
        return me.TakeAvailableRes(out stack, posToRemoveFrom, filterType, maxCount);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, in Vector3Int posToRemoveFrom, int filterType, int maxCount) {
        stack = default;
        // For a vertical belt, only items within the voxel asked about count; any other belt
        // offers its whole path.
        GetMinMaxBeltRangeForPosition(posToRemoveFrom, out var minBeltRange, out var maxBeltRange);
        // The item furthest along comes off first; one stack holds one resource type.
        for (int i = curResCount - 1; i >= 0 && stack.count < maxCount; i--) {
            var res = curResPositions[i];
            // A filterType of -1 accepts any resource.
            if (res.beltPos < minBeltRange || res.beltPos > maxBeltRange || (filterType != -1 && res.resType != filterType))
                continue;
            // The first item taken fixes the stack type, and items of other types are skipped, not
            // taken. With A at 0.2, B at 0.5 and A at 0.9 and no filter, both A items come off and
            // B stays.
            if (stack.count > 0 && res.resType != stack.resId)
                continue;
            stack.resId = res.resType;
            stack.count++;
            // Removing index i only shifts the items above it, which the downward loop has already
            // passed.
            RemoveResAt(i);
        }
        return stack.count > 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(ref ConveyorInstance me, int resId, out int remainder, int count = 1) {
        return me.AddResources(resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResourcesAtPosition(ref ConveyorInstance me, int resId, out int remainder, in Vector3Int posToAddAt, int count = 1) {
        me.GetMinMaxBeltRangeForPosition(posToAddAt, out var minBeltRange, out var maxBeltRange);
        return me.AddResourcesInternal(resId, out remainder, count, minBeltRange, maxBeltRange);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResourcesInternal(int resId, out int remainder, int count, float minBeltRange, float maxBeltRange) {
        // Places items one at a time until count is reached or no spot is left, and remainder is
        // what did not fit. Returns true if at least one item was placed: count 3 with two free
        // spots gives remainder 1 and true, and count 0 gives false.
        remainder = count;
        while (remainder > 0 && FindInserterDropSpot(resId, out var beltPos, out var index, minBeltRange, maxBeltRange)) {
            AddResAt(new ResTransportData { resType = resId, beltPos = beltPos }, index);
            remainder--;
        }
        return remainder < count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count) {
        return AddResourcesInternal(resId, out remainder, count, 0f, myLength);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanAcceptResourceFromInserter(ref ConveyorInstance me, int resId, in Vector3Int posToAddAt) {
        me.GetMinMaxBeltRangeForPosition(posToAddAt, out var minBeltRange, out var maxBeltRange);
        // Runs the same search as adding but places nothing.
        return me.FindInserterDropSpot(resId, out _, out _, minBeltRange, maxBeltRange);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetMinMaxBeltRangeForPosition(in Vector3Int worldVoxelPos, out float minBeltRange, out float maxBeltRange) {
        minBeltRange = 0f;
        maxBeltRange = myLength;
        // A vertical belt runs one unit of path per voxel of height.
        if (isVerticalBelt) {
            // The offset in voxels from the belt's base, clamped so the range stays on the belt. A
            // vertical belt of height 4 at y 10 asked about y 12 gives 2 to 3, and y 20 clamps to
            // 3 to 4. The absolute value covers belts that run down.
            minBeltRange = Mathf.Clamp(Mathf.Abs(worldVoxelPos.y - commonInfo.myGrid.voxelPos.y), 0, myLength - 1f);
            maxBeltRange = minBeltRange + 1f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FindInserterDropSpot(int resId, out float beltPos, out int index, float minBeltRange, float maxBeltRange) {
        float sep = ConveyorResourceManager.MIN_RESOURCE_SEPARATION;
        // The first spot from minBeltRange on that keeps the separation to the items either side.
        beltPos = minBeltRange;
        index = 0;
        // Walks the items in path order. When the next item is far enough ahead, the spot fits
        // before it; otherwise the spot moves to one separation past that item. With items at 0.1
        // and 0.5, a separation of 0.25 and a start of 0, the spot moves to 0.35, then to 0.75,
        // and the item goes in at index 2.
        while (index < curResCount) {
            float other = curResPositions[index].beltPos;
            if (other - beltPos >= sep)
                break;
            // Max keeps the spot from moving back when an item lies well before minBeltRange.
            beltPos = Mathf.Max(beltPos, other + sep);
            index++;
        }
        // Fails when the first spot that fits lies past the end of the allowed range.
        return beltPos <= maxBeltRange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in ConveyorInstance src) {
        // Struct assignment copies every field; the three arrays are then cloned so the copy and
        // the source do not share item or hub storage. Null arrays stay null.
        this = src;
        curResPositions = (ResTransportData[])src.curResPositions?.Clone();
        hubConns = (ConveyorConnection[])src.hubConns?.Clone();
        hubStates = (HubConnType[])src.hubStates?.Clone();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<ConveyorInstance>.CopyFrom(in ConveyorInstance src) {
        CopyFrom(src);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshShape(bool forceSetAndPropagation = false) {
        // The checks go hub, vertical, ramp, then flat, and each flag comes from beltShape.
        if (isHub)
            RefreshHub(forceSetAndPropagation);
        else if (isVerticalBelt)
            RefreshVerticalBelt(forceSetAndPropagation);
        else if (isRamp)
            RefreshRampBelt(forceSetAndPropagation);
        else
            RefreshFlatBelt(forceSetAndPropagation);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshFlatBelt(bool forceSetAndPropagation = false) {
        var pos = commonInfo.myGrid.voxelPos;
        var newShape = beltShape == BeltShape.Hub ? BeltShape.Straight : beltShape;
        // A flat belt turns toward the belt that feeds it; with no feeder it keeps its shape.
        var feederRef = GetPreferredInputBeltForFlatBelt();
        if (feederRef.genericRef.IsValid) {
            ref var feeder = ref Belt(feederRef.genericRef);
            var straightInput = pos - Dir(commonInfo.myGrid.yaw);
            // connectionPos is the voxel the feeder's items come from: directly behind for a hub
            // or a straight feed, to one side for a turn. At yaw 0, a feeder at pos + x facing 270
            // gives pos + x, and the belt becomes Clockwise.
            var connectionPos = feeder.isHub ? straightInput : pos - Dir(feeder.isVerticalBelt ? feeder.topYawRot : feeder.commonInfo.myGrid.yaw);
            newShape = GetShapeForConnection(connectionPos, straightInput);
        }
        SetBeltShape(newShape, forceSetAndPropagation);
        // The input voxel is read after the shape is set, because a turn moves it to the side.
        FindConnectionBeltsUsingDirectLookup(GetInputPosition(), pos, out var inputRef, out var outputRef);
        AssignInputAndOutputforNonHubBelts(inputRef, outputRef, out _);
        if (forceSetAndPropagation)
            PropagateShapeChanges();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshRampBelt(bool forceSetAndPropagation = false) {
        // Ramps keep their shape; only their links change.
        SetBeltShape(beltShape, forceSetAndPropagation);
        // With force false, SetBeltShape returns at once, so an unforced refresh only relinks.
        FindConnectionBeltsUsingDirectLookup(GetInputPosition(), commonInfo.myGrid.voxelPos, out var inputRef, out var outputRef);
        AssignInputAndOutputforNonHubBelts(inputRef, outputRef, out _);
        if (forceSetAndPropagation)
            PropagateShapeChanges();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AssignInputAndOutputforNonHubBelts(ConveyorConnection inputRef, ConveyorConnection outputRef, out bool overrodeHub) {
        // Both refs are stored even when they are invalid; the flags decide whether they are used.
        mainInputRef = inputRef;
        canUseInputRef = inputRef.IsValid();
        mainOutputRef = outputRef;
        canUseOutputRef = outputRef.IsValid();
        // Each linked belt is told about this one; a hub records it as an input or an output.
        var myRef = new MachineInstanceRef<ConveyorInstance>(ref this);
        overrodeHub = false;
        if (canUseInputRef) {
            // overrodeHub reports whether either linked neighbor is a hub.
            overrodeHub |= inputRef.IsConveyor() && Belt(inputRef.machineRef).isHub;
            inputRef.PropagateConnectionState(true, myRef);
        }
        if (canUseOutputRef) {
            overrodeHub |= outputRef.IsConveyor() && Belt(outputRef.machineRef).isHub;
            outputRef.PropagateConnectionState(false, myRef);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHub(bool forceSetAndPropagation = false) {
        // A hub's connections are rebuilt from its four sides instead of from one input and one
        // output.
        SetBeltShape(BeltShape.Hub, forceSetAndPropagation);
        RefreshHubConnections();
        if (forceSetAndPropagation)
            PropagateShapeChanges();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<ConveyorInstance> GetPreferredInputBeltForFlatBelt() {
        // The belt behind comes first (a hub there counts), then one feeding in from either side.
        var feeder = TryGetBeltThatWouldFeedIntoThisBelt();
        if (feeder.genericRef.IsValid)
            return feeder;
        var pos = commonInfo.myGrid.voxelPos;
        int yaw = commonInfo.myGrid.yaw;
        // The right side is checked before the left, so when both sides feed in, the belt turns
        // clockwise.
        foreach (var side in new[] { pos - Dir(yaw - 90), pos - Dir(yaw + 90) }) {
            var other = BeltAt(_myDef, side);
            if (other.IsValid && !Belt(other).isHub && Belt(other).outputPosition == pos)
                return new MachineInstanceRef<ConveyorInstance> { genericRef = other };
        }
        return default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FindConnectionBeltsUsingDirectLookup(in Vector3Int inputPosition, in Vector3Int inputMachineTargetPosition, out ConveyorConnection inputRef, out ConveyorConnection outputRef) {
        inputRef = ConveyorConnection.INVALID_REFERENCE;
        outputRef = ConveyorConnection.INVALID_REFERENCE;
        // The input is a belt at inputPosition that puts its items onto the target.
        var input = BeltAt(_myDef, inputPosition);
        // Only a belt that outputs into the target voxel counts as the input; a hub there always
        // counts.
        if (input.IsValid && (Belt(input).isHub || Belt(input).outputPosition == inputMachineTargetPosition))
            inputRef = new ConveyorConnection(input);
        // The output is a hub, or a belt whose input voxel is one of this belt's.
        var output = BeltAt(_myDef, outputPosition);
        // Comparing BeltAt of the other belt's input voxel with this belt matches any voxel this
        // belt takes up, so ramps and vertical belts can link at their far end.
        if (output.IsValid && (Belt(output).isHub || BeltAt(_myDef, Belt(output).GetInputPosition()) == commonInfo.myGenericRef))
            outputRef = new ConveyorConnection(output);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshVerticalBelt(bool forceSetAndPropagation = false) {
        // A vertical belt links as a ramp does: in at its first voxel, out past its last.
        RefreshRampBelt(forceSetAndPropagation);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DrawVoxelBox(in Vector3Int voxelPosition, in Color color) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanUseAsHubOutput(ref ConveyorInstance inst) {
        // inst is the candidate side belt and this is the hub. The side belt qualifies if it is
        // not a hub and it starts from the hub's voxel.
        return !inst.isHub && inst.GetInputPosition() == commonInfo.myGrid.voxelPos;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeltShape GetShapeForConnection(in Vector3Int connectionPos, in Vector3Int myInputPos) {
        // Fed from the right of the way out the belt turns clockwise, from the left counterclockwise.
        var pos = commonInfo.myGrid.voxelPos;
        int yaw = commonInfo.myGrid.yaw;
        // At yaw 0, the right side is pos + x and the left side is pos - x.
        if (connectionPos != myInputPos && connectionPos == pos - Dir(yaw - 90))
            return BeltShape.Clockwise;
        if (connectionPos != myInputPos && connectionPos == pos - Dir(yaw + 90))
            return BeltShape.Counterclockwise;
        return BeltShape.Straight;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting) {
        // On a disconnect the ref is kept but its flag is cleared, and a hub marks that entry None
        // while keeping its slot. The unforced refresh that follows relinks without updating the
        // neighbors.
        if (!isConnecting) {
            if (mainInputRef.Equals(obj))
                canUseInputRef = false;
            if (mainOutputRef.Equals(obj))
                canUseOutputRef = false;
            if (isHub)
                UpdateHubConnState(obj, HubConnType.None);
        }
        RefreshShape();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBeltShape(BeltShape newShape, bool force = false) {
        // An unforced call with the same shape does nothing, not even a path update.
        if (newShape == beltShape && !force)
            return;
        // The |= keeps a change that the visual update has not yet consumed.
        changedShape |= newShape != beltShape;
        beltShape = newShape;
        isRamp = newShape == BeltShape.Up || newShape == BeltShape.Down;
        float oldLength = myLength;
        switch (newShape) {
            case BeltShape.Clockwise:
            case BeltShape.Counterclockwise:
                myLength = BELT_CURVED_LENGTH;
                break;
            case BeltShape.Up:
            case BeltShape.Down:
                myLength = BELT_RAMP_LENGTH;
                break;
            case BeltShape.Vertical:
                // Length equals the voxel count: a height of -3 gives 3, and 0 gives 1.
                myLength = Mathf.Max(1, Mathf.Abs(verticalHeight));
                break;
            default:
                myLength = 1f;
                break;
        }
        // Items keep their share of the path.
        if (oldLength > 0f && oldLength != myLength)
            for (int i = 0; i < curResCount; i++)
                curResPositions[i].beltPos *= myLength / oldLength;
        // The rescale above moves an item at 0.5 on a straight belt that becomes a curve to 0.5 ×
        // 0.766942 = 0.383471, and an old length of 0 skips it. The path is rebuilt last because
        // it reads the new shape and height.
        RefreshOrientation();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PropagateShapeChanges() {
        // The belts that may feed or be fed by this one redo their shape and links.
        var pos = commonInfo.myGrid.voxelPos;
        // The set gathers the input voxel, the output voxel and the four sides, so a neighbor
        // found twice is refreshed once. This belt and invalid refs are skipped.
        var neighbors = new HashSet<GenericMachineInstanceRef> { BeltAt(_myDef, GetInputPosition()), BeltAt(_myDef, outputPosition) };
        for (int i = 0; i < 4; i++)
            neighbors.Add(BeltAt(_myDef, pos + Dir(i * 90)));
        // Neighbors refresh without force, so they relink but do not propagate any further.
        foreach (var neighbor in neighbors)
            if (neighbor.IsValid && neighbor != commonInfo.myGenericRef)
                Belt(neighbor).RefreshShape();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshOrientation() {
        ref var grid = ref commonInfo.myGrid;
        var pos = grid.voxelPos;
        outputPosition = GetOutputPosition(pos, grid.yaw, beltShape, verticalHeight, topYawRot);

        // The voxels the belt takes up: ramps reach into the voxel they climb to or come from,
        // vertical belts their whole height.
        var up = new Vector3Int(0, 1, 0);
        // Voxels taken: |verticalHeight| for a vertical belt (at least 1), 2 for a ramp, 1
        // otherwise. Down ramps and negative heights step downward, so a vertical belt at y 5 with
        // height -3 takes y 5, 4 and 3.
        int numCells = isVerticalBelt ? Mathf.Max(1, Mathf.Abs(verticalHeight)) : isRamp ? 2 : 1;
        var step = beltShape == BeltShape.Down || verticalHeight < 0 ? -up : up;
        grid.allCarryingRelativePoints = new List<Vector3Int>();
        for (int i = 0; i < numCells; i++) {
            var cell = pos + step * i;
            grid.allCarryingRelativePoints.Add(cell - grid.center);
            // Each voxel is mapped to this belt's id for BeltAt only once the belt has an id.
            // TryAdd leaves a voxel that is already mapped unchanged.
            if (commonInfo.instanceId != 0)
                _myDef.listOfMachines.TryAdd(cell.ToInt3(), commonInfo.instanceId);
        }

        // The path runs from the middle of the input edge to the middle of the output edge, at
        // belt height.
        float size = GameLimits.gridElementSize;
        Vector3 inDir = (Vector3)Dir(InputYaw(beltShape, grid.yaw));
        Vector3 outDir = (Vector3)Dir(isVerticalBelt ? topYawRot : grid.yaw);
        var center = ((Vector3)pos + new Vector3(0.5f, BASE_HEIGHT_OFFSET, 0.5f)) * size;
        // The path ends at the last voxel of a vertical belt, or one voxel up or down for a ramp.
        var endCenter = isVerticalBelt ? center + (Vector3)(step * (numCells - 1)) * size : center;
        if (isRamp)
            endCenter += (Vector3)step * size;
        // The handles lie along the in and out directions, so a straight belt's four points are in
        // line and its path is straight.
        float handle = (isRamp ? DIAGONAL_HANDLE_OFFSET : CURVE_HANDLE_OFFSET) * size;
        bezStart = center - inDir * (0.5f * size);
        bezEnd = endCenter + outDir * (0.5f * size);
        bezStartHandle = bezStart + inDir * handle;
        bezEndHandle = bezEnd - outDir * handle;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int GetInputPosition() {
        // For a Clockwise belt at yaw 0 the input yaw is -90, so the input voxel is pos + x.
        return commonInfo.myGrid.voxelPos - Dir(InputYaw(beltShape, commonInfo.myGrid.yaw));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<ConveyorInstance> TryGetBeltThatWouldFeedIntoThisBelt() {
        var pos = commonInfo.myGrid.voxelPos;
        // Looks straight behind along the belt's own yaw, not its input yaw, so a curved belt can
        // find a feeder that would straighten it. A hub behind counts whatever its output.
        var other = BeltAt(_myDef, pos - Dir(commonInfo.myGrid.yaw));
        if (other.IsValid && (Belt(other).isHub || Belt(other).outputPosition == pos))
            return new MachineInstanceRef<ConveyorInstance> { genericRef = other };
        return default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FlipBelt() {
        // The way in becomes the way out: a turn turns the other way and the items run back.
        // Ramps and vertical belts keep to their voxels and do not flip.
        if (isRamp || isVerticalBelt)
            return;
        // The new yaw reverses the input direction: a Clockwise belt at yaw 0 enters at -90, and
        // (-90 + 180) % 360 makes it face 90 after the flip.
        commonInfo.myGrid.yaw = (InputYaw(beltShape, commonInfo.myGrid.yaw) + 180) % 360;
        if (beltShape == BeltShape.Clockwise || beltShape == BeltShape.Counterclockwise)
            SetBeltShape(beltShape == BeltShape.Clockwise ? BeltShape.Counterclockwise : BeltShape.Clockwise);
        // Reversing and then mirroring keeps the positions ascending: items at 0.2 and 0.7 on a
        // length of 1 become 0.3 and 0.8. Both curve shapes have the same length, so the swap
        // above does not rescale them.
        Array.Reverse(curResPositions, 0, curResCount);
        for (int i = 0; i < curResCount; i++)
            curResPositions[i].beltPos = myLength - curResPositions[i].beltPos;
        // The forced refresh relinks the belt, may reshape it from its feeders at the new yaw, and
        // then updates its neighbors.
        RefreshShape(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RotateTopOfVerticalBelt(int amount) {
        // Normalized to 0..359 as in RotateBy, so 270 plus one turn gives 0. The forced refresh
        // moves the output voxel and the end of the path.
        topYawRot = ((topYawRot + 90 * amount) % 360 + 360) % 360;
        RefreshShape(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddHubConn(in ConveyorConnection newConn, HubConnType connType) {
        // Appends to both parallel arrays; callers must keep numHubConns below their length of 4,
        // set by InitInstance.
        hubConns[numHubConns] = newConn;
        hubStates[numHubConns] = connType;
        numHubConns++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAHubNeighbor() {
        for (int i = 0; i < 4; i++) {
            var other = BeltAt(_myDef, commonInfo.myGrid.voxelPos + Dir(i * 90));
            if (other.IsValid && Belt(other).isHub)
                return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryAutoCreateHub() {
        // A flat belt fed from more than one side becomes a hub, unless a hub is already next to it.
        if (isHub || isRamp || isVerticalBelt || HasAHubNeighbor())
            return;
        var pos = commonInfo.myGrid.voxelPos;
        int numFeeders = 0;
        for (int i = 0; i < 4; i++) {
            var other = BeltAt(_myDef, pos + Dir(i * 90));
            // Counts the side belts whose output is this voxel. A belt fed from behind and from
            // one side counts 2 and becomes a hub.
            if (other.IsValid && Belt(other).outputPosition == pos)
                numFeeders++;
        }
        if (numFeeders > 1)
            RefreshHub(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHubConnections() {
        // Side belts that end here are inputs; those that start from here are outputs.
        numHubConns = 0;
        var pos = commonInfo.myGrid.voxelPos;
        var myRef = new MachineInstanceRef<ConveyorInstance>(ref this);
        for (int i = 0; i < 4; i++) {
            var other = BeltAt(_myDef, pos + Dir(i * 90));
            if (!other.IsValid || Belt(other).isHub)
                continue;
            var conn = new ConveyorConnection(other);
            // A side belt that feeds here becomes an input even if it could also start from here.
            if (Belt(other).outputPosition == pos) {
                AddHubConn(conn, HubConnType.Input);
                conn.PropagateConnectionState(true, myRef);
            }
            else if (CanUseAsHubOutput(ref Belt(other))) {
                AddHubConn(conn, HubConnType.Output);
                conn.PropagateConnectionState(false, myRef);
            }
        }
        // A cursor past the new count goes back to 0: a cursor of 3 with 2 connections becomes 0.
        if (nextTakeIndex >= numHubConns)
            nextTakeIndex = 0;
        if (nextGiveIndex >= numHubConns)
            nextGiveIndex = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetHubConnectionCounts(out int numInputs, out int numOutputs) {
        numInputs = 0;
        numOutputs = 0;
        // None entries, left by disconnects, count as neither.
        for (int i = 0; i < numHubConns; i++) {
            if (hubStates[i] == HubConnType.Input)
                numInputs++;
            else if (hubStates[i] == HubConnType.Output)
                numOutputs++;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateHubConnState(in GenericMachineInstanceRef conveyorRef, HubConnType newStateVal) {
        for (int i = 0; i < numHubConns; i++) {
            // A known connection only changes state, so setting it to None keeps its slot. An
            // unknown one is appended unless the new state is None.
            if (hubConns[i].machineRef == conveyorRef) {
                hubStates[i] = newStateVal;
                return;
            }
        }
        if (newStateVal != HubConnType.None)
            AddHubConn(new ConveyorConnection(conveyorRef), newStateVal);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetValidHubOutputIndex(int startingIndex) {
        // The next output, round from startingIndex, with room at its start.
        for (int n = 0; n < numHubConns; n++) {
            // Starts at startingIndex, expected to be 0 or more, and wraps around, checking each
            // connection once. With no connections the loop does not run and -1 comes back, so the
            // modulo never divides by zero.
            int i = (startingIndex + n) % numHubConns;
            // An output counts only with at least one separation of free room at its start.
            if (hubStates[i] == HubConnType.Output && hubConns[i].machineRef.IsValid
                && Belt(hubConns[i].machineRef).GetSpacingBefore() >= ConveyorResourceManager.MIN_RESOURCE_SEPARATION)
                return i;
        }
        return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetValidHubInputIndex(int startingIndex) {
        // The next input, round from startingIndex, with an item at its end.
        for (int n = 0; n < numHubConns; n++) {
            int i = (startingIndex + n) % numHubConns;
            if (hubStates[i] != HubConnType.Input || !hubConns[i].machineRef.IsValid)
                continue;
            ref var input = ref Belt(hubConns[i].machineRef);
            // An input counts once its front item has reached or passed its end.
            if (input.curResCount > 0 && input.curResPositions[input.curResCount - 1].beltPos >= input.myLength)
                return i;
        }
        return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResVisualData RecordPosition(int index) {
        var res = curResPositions[index];
        // The item's share of the path is the Bezier parameter. An overhanging item has a ratio
        // above 1, which RunBezier clamps so the item is drawn at the end.
        RunBezier(res.beltPos / myLength, out var pos, out var rot);
        return new ResVisualData { resType = res.resType, position = pos, rotation = rot };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetSpacingAfter() {
        // Room between the front item and the end: the whole length when the belt is empty,
        // negative while the front item overhangs.
        return curResCount > 0 ? myLength - curResPositions[curResCount - 1].beltPos : myLength;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetSpacingBefore() {
        // Room at the start before the first item, or the whole length when the belt is empty. The
        // feeding belt's SimUpdate and the hub output check both read it.
        return curResCount > 0 ? curResPositions[0].beltPos : myLength;
    }

    /// <summary>
    /// BASE_HEIGHT_OFFSET lifts the path above the voxel floor, and the handle offsets set how far
    /// the Bezier handles reach; RefreshOrientation multiplies all three by the grid element size.
    /// </summary>
    public const float BASE_HEIGHT_OFFSET = 0.26f;
    public const float CURVE_HANDLE_OFFSET = 0.22f;
    public const float DIAGONAL_HANDLE_OFFSET = 0.125f;

    /// <summary>
    /// Control points of the cubic path, set by RefreshOrientation and read by RunBezier.
    /// </summary>
    public Vector3 bezStart;
    public Vector3 bezStartHandle;
    public Vector3 bezEnd;
    public Vector3 bezEndHandle;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunBezier(float ratio, out Vector3 pos, out Quaternion rot) {
        // The cubic in power form: bezStart + t*c1 + t^2*c2 + t^3*c3.
        float t = Mathf.Clamp01(ratio);
        // With P0..P3 as the start, start handle, end handle and end, the coefficients are c1 =
        // 3(P1 − P0), c2 = 3P0 − 6P1 + 3P2 and c3 = P3 − P0 + 3P1 − 3P2. At t = 1 they sum to
        // bezEnd − bezStart, so the path ends exactly at bezEnd.
        var c1 = (float)Fv1 * bezStart + (float)Fv2 * bezStartHandle;
        var c2 = (float)Fu1 * bezStart + (float)Fu2 * bezStartHandle + (float)Fu3 * bezEndHandle;
        var c3 = bezEnd - bezStart + (float)Ft2 * bezStartHandle + (float)Ft3 * bezEndHandle;
        pos = bezStart + t * (c1 + t * (c2 + t * c3));
        // The tangent is the derivative of the position, and items face along it; a zero tangent
        // falls back to no rotation.
        var tangent = c1 + t * (2f * c2 + 3f * t * c3);
        rot = tangent == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(tangent, up);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveResAt(int index) {
        // Shifts the items above index down by one, so index must be below curResCount; removing
        // index 0 of 3 moves two entries. The last slot keeps a stale copy.
        Array.Copy(curResPositions, index + 1, curResPositions, index, curResCount - index - 1);
        curResCount--;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddResAt(ResTransportData r, int index) {
        // A full array doubles, from 6 slots to 12. The caller picks an index from 0 to
        // curResCount that keeps the positions ascending.
        if (curResCount == curResPositions.Length)
            Array.Resize(ref curResPositions, curResCount * 2);
        Array.Copy(curResPositions, index, curResPositions, index + 1, curResCount - index);
        curResPositions[index] = r;
        curResCount++;
    }

    /// <summary>
    /// Coefficients read by RunBezier: Ft for the handle terms of c3, Fu for c2, Fv for c1.
    /// </summary>
    public const double Ft2 = 3;
    public const double Ft3 = -3;

    public const double Fu1 = 3;
    public const double Fu2 = -6;
    public const double Fu3 = 3;

    public const double Fv1 = -3;
    public const double Fv2 = 3;

    [Serializable]
    public class BeltData {
        public bool canConnectStart;
        public bool canConnectEnd;
        public GameObject beltVisuals;
        public GameObject lightsObj;

        [Header("Spline definition")]
        public bool useBezier;

        public Transform cp1Handle;
        public Transform cp1;
        public Transform cp2;
        public Transform cp2Handle;

        public float length; // length of pathway

        // Meant to be used internally
        [NonSerialized]
        public bool hasStartConnection;

        [NonSerialized]
        public bool hasEndConnection;

        [NonSerialized]
        public BeltData _startConnectionOtherData;

        [NonSerialized]
        public BeltData _endConnectionOtherData;

        public BeltData startConnectionOtherData {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _startConnectionOtherData; }
        }

        public BeltData endConnectionOtherData {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _endConnectionOtherData; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetStartConnection(BeltData newConnection) {
            _startConnectionOtherData = newConnection;
            hasStartConnection = newConnection != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetEndConnection(BeltData newConnection) {
            _endConnectionOtherData = newConnection;
            hasEndConnection = newConnection != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DisconnectStart() {
            // The other piece is cleared only if it still points back here, so a link it has since
            // made elsewhere is kept.
            if (_startConnectionOtherData != null && _startConnectionOtherData._endConnectionOtherData == this)
                _startConnectionOtherData.SetEndConnection(null);
            SetStartConnection(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DisconnectEnd() {
            if (_endConnectionOtherData != null && _endConnectionOtherData._startConnectionOtherData == this)
                _endConnectionOtherData.SetStartConnection(null);
            SetEndConnection(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectStart(BeltData otherData) {
            // A link needs this piece's start and the other piece's end to allow it; on success
            // each side points at the other.
            if (otherData == null || !canConnectStart || !otherData.canConnectEnd)
                return false;
            SetStartConnection(otherData);
            otherData.SetEndConnection(this);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectEnd(BeltData otherData) {
            if (otherData == null || !canConnectEnd || !otherData.canConnectStart)
                return false;
            SetEndConnection(otherData);
            otherData.SetStartConnection(this);
            return true;
        }
    }

    /// <summary>
    /// World up, used as the up vector for item rotations in RunBezier.
    /// </summary>
    public static Vector3 up = Vector3.up;

    static ConveyorInstance() {
        
    }

    public ConveyorDefinition myDef {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _myDef; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { _myDef = value; }
    }
    /// <summary>
    /// Builds a new function container on each read.
    /// </summary>
    public FunctionContainerForMachineInstance<ConveyorInstance> funcStruct {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _myDef.CreateResourceContainerImplementation(); }
    }

    /// <summary>
    /// Where a belt of this shape at pos puts its items: the voxel ahead, one up or down for a
    /// ramp, past the far end of a vertical belt toward topYawRot.
    /// </summary>
    public static Vector3Int GetOutputPosition(in Vector3Int pos, int yaw, BeltShape shape, int verticalHeight, int topYawRot) {
        var up = new Vector3Int(0, 1, 0);
        switch (shape) {
            case BeltShape.Up:
                return pos + Dir(yaw) + up;
            case BeltShape.Down:
                return pos + Dir(yaw) - up;
            case BeltShape.Vertical:
                // A vertical belt delivers past its last voxel toward topYawRot. Height 4 facing
                // 90 gives pos + (1, 3, 0), height -3 gives the voxel two below pos and one step
                // over, and height 0 gives the voxel beside pos.
                return pos + up * (verticalHeight - Math.Sign(verticalHeight)) + Dir(topYawRot);
            default:
                return pos + Dir(yaw);
        }
    }

    // The grid step a yaw faces: 0 is +z, 90 is +x.
    static Vector3Int Dir(int yaw) {
        // Rounding clears float error from the rotation. Any yaw works, including negatives such
        // as the -90 that InputYaw can return.
        return Vector3Int.RoundToInt(Quaternion.Euler(0f, yaw, 0f) * Vector3.forward);
    }

    // The yaw items travel in as they come onto the belt; a belt's own yaw is the way they leave.
    static int InputYaw(BeltShape shape, int yaw) {
        // For a Clockwise belt at yaw 0 this returns -90, so its items enter moving along -x.
        if (shape == BeltShape.Clockwise)
            return yaw - 90;
        if (shape == BeltShape.Counterclockwise)
            return yaw + 90;
        return yaw;
    }

    // The live belt that takes up a voxel, or an invalid ref.
    public static GenericMachineInstanceRef BeltAt(ConveyorDefinition def, in Vector3Int pos) {
        // Maps the voxel to an instance id, then scans the whole typed list for a live instance
        // with that id. A mapped voxel whose belt is marked isFalse gives an invalid ref.
        if (!def.listOfMachines.TryGetValue(pos.ToInt3(), out var id))
            return default;
        var list = def.GetTypedList();
        for (int i = 0; i < list.curCount; i++)
            if (list.IsValidIndex(i) && !list.GetIndex(i).commonInfo.isFalse && list.GetIndex(i).commonInfo.instanceId == id)
                return list.GetIndex(i).commonInfo.myGenericRef;
        return default;
    }

    // The stored belt a ref points at.
    public static ref ConveyorInstance Belt(GenericMachineInstanceRef beltRef) {
        // Returns a ref into the typed list, so changes write into the stored belt. The ref's list
        // must be the conveyor list, or the cast throws InvalidCastException.
        return ref ((MachineInstanceList<ConveyorInstance, ConveyorDefinition>)beltRef.list).GetIndex(beltRef.index);
    }
}
