using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Mutable struct: assigning it or passing it by value copies every field, so changes must go
/// through ref or in to reach the stored belt.
/// </summary>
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
        wasJustRebuilt = false;
        if (shouldElapseTime)
            SimUpdate(Time.deltaTime);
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
    /// <summary>
    /// Unity saves this enum as its integer value, so new shapes must go before NumTypes and
    /// existing members must keep their order. Straight is 0, so a default-initialized belt starts
    /// out straight.
    /// </summary>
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
    /// Path length of this belt. For curves and ramps it can be set from the constants below
    /// instead of the unit grid step.
    /// </summary>
    public float myLength;

    public const float BELT_CURVED_LENGTH = 0.766942f;

    public const float BELT_RAMP_LENGTH = 1.434535f;

    public Vector3Int outputPosition;

    // The current machine resources we're carrying
    public int curResCount;

    /// <summary>
    /// Resources on the belt. curResCount, not the array length, says how many entries are in use.
    /// </summary>
    public ResTransportData[] curResPositions;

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
    /// Count of hub connections in use, kept apart from the lengths of hubConns and hubStates.
    /// </summary>
    public int numHubConns;

    /// <summary>
    /// Connections for a hub belt. The matching HubConnType for each one is kept in hubStates.
    /// </summary>
    public ConveyorConnection[] hubConns;

    public HubConnType[] hubStates;

    /// <summary>
    /// Saved and loaded as takeNum and giveNum in ExtraGridBeltSaveData.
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

    public ConveyorConnection mainOutputRef;

    public ConveyorConnection mainInputRef;

    /// <summary>
    /// Says whether mainOutputRef holds a connection that can be used. The ref field alone is not
    /// the indicator.
    /// </summary>
    public bool canUseOutputRef;

    public bool canUseInputRef;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ConveyorInstance inst) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref ConveyorInstance inst) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ConveyorInstance inst) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) { throw null; }

    public int numInventories {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { throw null; }
    }

    public float curEfficiency {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { throw null; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) { throw null; }

    public bool isHub {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { throw null; }
    }

    public bool isVerticalBelt {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { throw null; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ConveyorInstance me) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> PeekResourcesToTake(ref ConveyorInstance me) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> TakeAll(ref ConveyorInstance me) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> TakeAll(bool shouldTake, bool includeRootObj) { throw null; }

    /// <summary>
    /// Static wrappers like this take the belt by ref so an inserter's take or add changes the
    /// stored instance itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TakeAvailableRes(ref ConveyorInstance me, out ResourceStack stack, in Vector3Int posToRemoveFrom, int filterType, int maxCount) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, in Vector3Int posToRemoveFrom, int filterType, int maxCount) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(ref ConveyorInstance me, int resId, out int remainder, int count = 1) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResourcesAtPosition(ref ConveyorInstance me, int resId, out int remainder, in Vector3Int posToAddAt, int count = 1) { throw null; }

    /// <summary>
    /// minBeltRange and maxBeltRange bound where along the belt a resource may go.
    /// GetMinMaxBeltRangeForPosition produces them from a voxel position.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResourcesInternal(int resId, out int remainder, int count, float minBeltRange, float maxBeltRange) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanAcceptResourceFromInserter(ref ConveyorInstance me, int resId, in Vector3Int posToAddAt) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetMinMaxBeltRangeForPosition(in Vector3Int worldVoxelPos, out float minBeltRange, out float maxBeltRange) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FindInserterDropSpot(int resId, out float beltPos, out int index, float minBeltRange, float maxBeltRange) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in ConveyorInstance src) {
        throw null;
    }

    /// <summary>
    /// Explicit interface version, so calls made through IMachineInstance and calls made directly
    /// on the struct both have an entry point.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<ConveyorInstance>.CopyFrom(in ConveyorInstance src) {
        throw null;
    }

    /// <summary>
    /// forceSetAndPropagation is false by default. Callers opt in to forcing a shape set and
    /// passing the change on to neighbours.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshShape(bool forceSetAndPropagation = false) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshFlatBelt(bool forceSetAndPropagation = false) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshRampBelt(bool forceSetAndPropagation = false) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AssignInputAndOutputforNonHubBelts(ConveyorConnection inputRef, ConveyorConnection outputRef, out bool overrodeHub) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHub(bool forceSetAndPropagation = false) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<ConveyorInstance> GetPreferredInputBeltForFlatBelt() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FindConnectionBeltsUsingDirectLookup(in Vector3Int inputPosition, in Vector3Int inputMachineTargetPosition, out ConveyorConnection inputRef, out ConveyorConnection outputRef) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshVerticalBelt(bool forceSetAndPropagation = false) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DrawVoxelBox(in Vector3Int voxelPosition, in Color color) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanUseAsHubOutput(ref ConveyorInstance inst) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeltShape GetShapeForConnection(in Vector3Int connectionPos, in Vector3Int myInputPos) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting) { throw null; }

    /// <summary>
    /// Changing shape also changes path length and curve points, so the related fields have to be
    /// refreshed together.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBeltShape(BeltShape newShape, bool force = false) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PropagateShapeChanges() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshOrientation() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int GetInputPosition() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<ConveyorInstance> TryGetBeltThatWouldFeedIntoThisBelt() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FlipBelt() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RotateTopOfVerticalBelt(int amount) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddHubConn(in ConveyorConnection newConn, HubConnType connType) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAHubNeighbor() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryAutoCreateHub() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHubConnections() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetHubConnectionCounts(out int numInputs, out int numOutputs) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateHubConnState(in GenericMachineInstanceRef conveyorRef, HubConnType newStateVal) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetValidHubOutputIndex(int startingIndex) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetValidHubInputIndex(int startingIndex) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResVisualData RecordPosition(int index) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetSpacingAfter() { throw null; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetSpacingBefore() { throw null; }

    /// <summary>
    /// Consts are compiled into callers, so changing these offsets needs every user rebuilt.
    /// </summary>
    public const float BASE_HEIGHT_OFFSET = 0.26f;
    public const float CURVE_HANDLE_OFFSET = 0.22f;
    public const float DIAGONAL_HANDLE_OFFSET = 0.125f;

    /// <summary>
    /// Start point, end point and two handles of a cubic Bezier path. RunBezier samples it at a
    /// ratio along the belt.
    /// </summary>
    public Vector3 bezStart;
    public Vector3 bezStartHandle;
    public Vector3 bezEnd;
    public Vector3 bezEndHandle;

    /// <summary>
    /// ratio is a fraction along the path, with 0 at bezStart and 1 at bezEnd.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunBezier(float ratio, out Vector3 pos, out Quaternion rot) { throw null; }

    /// <summary>
    /// RemoveResAt and AddResAt edit curResPositions at an index. curResCount has to stay in step
    /// with the entries actually used.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveResAt(int index) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddResAt(ResTransportData r, int index) { throw null; }

    public const double Ft2 = 3;
    public const double Ft3 = -3;

    public const double Fu1 = 3;
    public const double Fu2 = -6;
    public const double Fu3 = 3;

    public const double Fv1 = -3;
    public const double Fv2 = 3;

    /// <summary>
    /// Path and connection data for one belt. Only the serialized fields come from data. The
    /// NonSerialized ones are rebuilt at runtime.
    /// </summary>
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

        /// <summary>
        /// Backing fields for the read-only properties below. The underscored names are meant to be
        /// used internally.
        /// </summary>
        [NonSerialized]
        public BeltData _startConnectionOtherData;

        [NonSerialized]
        public BeltData _endConnectionOtherData;

        public BeltData startConnectionOtherData {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { throw null; }
        }

        public BeltData endConnectionOtherData {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { throw null; }
        }

        /// <summary>
        /// Virtual, so subclasses can add their own work when a connection is set or cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetStartConnection(BeltData newConnection) { throw null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetEndConnection(BeltData newConnection) { throw null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DisconnectStart() { throw null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DisconnectEnd() { throw null; }

        /// <summary>
        /// Returns bool so callers can tell whether the link was made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectStart(BeltData otherData) { throw null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectEnd(BeltData otherData) { throw null; }
    }

    /// <summary>
    /// Static mutable field shared by every belt. Assigning to it affects all instances.
    /// </summary>
    public static Vector3 up = Vector3.up;

    static ConveyorInstance() {
        
    }

    public ConveyorDefinition myDef {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { throw null; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { throw null; }
    }
    public FunctionContainerForMachineInstance<ConveyorInstance> funcStruct {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { throw null; }
    }
}
