/*
 * Holds every placed machine of one type in a fixed-capacity struct array and keeps its save data,
 * visuals and proximity lists in step with it. Add fills a freed slot from unusedIndices or else
 * the slot at curCount, flags it in IsActive and binds it to a record in visualsList; Destroy
 * releases the visuals, returns the slot and marks the derived lists stale. Init hooks the list to
 * refresher, camera and power events according to what the type's visuals depend on, and most of
 * those handlers only set dirty flags such as hasUpdatedVisibility and the *IndicesRebuilt flags.
 * RefreshProximityLists and UpdateAllVisuals act on those flags: they rebuild the map, collider
 * and visibility index lists, using Burst jobs for the visibility test and list diff, and push
 * per-layer instance data to GPU instancing. A machine's visuals index differs from its slot
 * index, so code moving between myArray and visualsList has to go through
 * myCommon.indexForVisuals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;
using static GPUI_Manager;
using Unity.Mathematics;

public partial class MachineInstanceList<T, V> : ITypedMachineList<T>, IMachineList
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
    public static string[] updateFrequencyProfilerStrings =
    {
        "Always",
        "EveryFrame",
        "EveryNthFrame",
        "OncePerSecond",
        "Never"
    };

    /// <summary>
    /// Slot storage for every instance of this type. Init sizes it to GameLimits.machineMax and
    /// CopyTo resizes it to the source's length. A slot counts as live only while IsActive holds
    /// true at the same index, and freed slots keep their old data.
    /// </summary>
    public T[] myArray;

    /// <summary>
    /// One bounding box per slot of myArray, rebuilt in slot order by
    /// ResetListOfNonOccludedMachines and read by slot index in CalculateVisibilityJob.
    /// </summary>
    public NativeList<InstanceAABB> InstancesBounds;
    /// <summary>
    /// Per-slot liveness flag read by IsValidIndex; Add sets it and Destroy clears it. It may be
    /// shorter than myArray, and any slot at or beyond its length counts as not live.
    /// </summary>
    public NativeList<bool> IsActive;

    public NativeList<InstanceAABB> InstancesBoundsProperty => InstancesBounds;
    public NativeList<bool> IsActiveProperty => IsActive;


    /// <summary>
    /// Count of slots handed out from the end of myArray. Destroy does not lower it; freed slots go
    /// to unusedIndices instead, so the live count is curCount minus unusedIndices.Count.
    /// </summary>
    public int curCount;

    /// <summary>
    /// Freed slot indices below curCount. Add takes one of these before growing curCount; because
    /// it is a set, a slot freed twice is held only once.
    /// </summary>
    public HashSet<int> unusedIndices;

    [SerializeField] public V sourceDef;

    /// <summary>
    /// Copied from the definition in Init. When false, UpdatePowerStatus leaves isPowered alone and
    /// IsAnyPowered reports true.
    /// </summary>
    [SerializeField] public bool canEverUsePower;
    [SerializeField] public bool hasAudioUpdates;

    public MachineTypeEnum typeEnum;

    public Vector3 playerPos;
    public Vector3 playerLook;
    public bool hasRotated;
    public bool hasChangedHologram;
    public bool hasBuiltOrErased;
    /// <summary>
    /// Master dirty flag. UpdateAllVisuals does nothing until something sets it, and clears it
    /// before its pass. Player moves, rotations, camera moves, count changes and hologram changes
    /// can all set it.
    /// </summary>
    public bool hasUpdatedVisibility;

    /// <summary>
    /// False means the matching index list (indicesOnMap, indicesWithCollision, indicesVisibleNow)
    /// is stale. RefreshProximityLists rebuilds only the stale ones, and the rebuild sets the flag
    /// back.
    /// </summary>
    public bool mapIndicesRebuilt;
    public bool colIndicesRebuilt;
    public bool occlusionIndicesRebuilt;
    /// <summary>
    /// Request to rebuild map markers. CheckIfMapNeedsRefresh consumes it by clearing it and
    /// setting mapIndicesRebuilt to false.
    /// </summary>
    public bool needsToRebuildMapMarkers;


    /// <summary>
    /// Created only in Init for collider-dependent types; MarkPortsForRebuild adds to it and needs
    /// it to exist.
    /// </summary>
    public HashSet<PortType> portTypesToRebuild;

    /// <summary>
    /// Machine type indices that may show on the map. The list is cached on the static
    /// MachineList&lt;GenericMachineInstanceRef&gt;.typedList, so lists of every type share one
    /// copy.
    /// </summary>
    public List<int> sharedMapMachineTypes;

    public MachineGpuiUpdateType validUpdateModes;
    public VisualsUpdateFrequency updateFrequency;
    public HashSet<PortType> portTypes;
    public PortTypesUpdate isFullPortsUpdate;
    /// <summary>
    /// Visuals records, indexed by myCommon.indexForVisuals rather than by slot.
    /// SetupVisualsDataStruct doubles the array when no free record is left.
    /// </summary>
    public StreamedMachineData<T, V>[] visualsList;
    /// <summary>
    /// Free indices into visualsList: SetupVisualsDataStruct pops them and RemoveVisuals pushes
    /// them back.
    /// </summary>
    public Stack<int> availableVisualIndices;
    /// <summary>
    /// Erase animations still playing. RemoveVisuals adds one when asked to, and
    /// UpdateHologramAnims drops each one as it finishes.
    /// </summary>
    public List<StreamedHologramData> eraseHolograms;

    /// <summary>
    /// Maps a prefab's uniqueID to the slot it shows. SetupVisualsInstance adds entries and
    /// ClearPrefabInstance removes them.
    /// </summary>
    public Dictionary<int, int> visualsIndexMapping;




    /// <summary>
    /// Player position at the last move that passed the distance threshold. UpdatePlayerPos
    /// measures from here, not from the previous frame.
    /// </summary>
    public Vector3 lastPlayerPos;



    /// <summary>
    /// Rewritten by every UpdatePlayerPos call that finds a player. It is true only when the player
    /// has moved far enough since lastPlayerPos, and Init starts it as true.
    /// </summary>
    public bool shouldUpdatePlayerDistThisFrame;
    public bool shouldRunVisUpdateFuncsThisFrame;





    /// <summary>
    /// True when the definition has uniqueBehaviourData. Such types get pooled MachineVisuals
    /// prefabs; the rest get no prefab from TryGetVisualsPrefab.
    /// </summary>
    public bool usesPrefabInstances;

    /// <summary>
    /// Entries of GS.defDict whose allowedResources mask shares at least one bit with this type's
    /// canCarryResources mask. InitResourcesAndMeshes (for carriers), RefreshListRefs and every
    /// SetupVisuals call rebuild it from scratch.
    /// </summary>
    [SerializeField] public List<V> allMyResTypes;

    /// <summary>
    /// One entry per layer of gpuiRuntimeToBuild. Layer j pairs with bit 1 &lt;&lt; j of
    /// MachineGpuiUpdateType, so an instance joins layer j in UpdateGpuiFunction while that bit is
    /// set in its myGpuiState.
    /// </summary>
    [SerializeField] public List<DataForGPUI> allGpuiForMachineType;
    [SerializeField] public List<DataForGPUI> staticGpuiForMachineType;
    /// <summary>
    /// Views into allGpuiForMachineType filled by RefreshListRefs. A layer goes to the dynamic list
    /// once for each OncePerSecond key and to the static list once for each other key.
    /// </summary>
    [SerializeField] public List<DataForGPUI> dynamicGpuiForMachineType;
    /// <summary>
    /// RefreshListRefs adds every layer here and also creates dynamicMapGpuiForMachineType, which
    /// UpdateAllVisuals needs whenever OncePerSecond is in the update mode.
    /// </summary>
    [SerializeField] public List<DataForGPUI> staticMapGpuiForMachineType;
    [SerializeField] public List<DataForGPUI> dynamicMapGpuiForMachineType;


    /// <summary>
    /// Instances counted through IncrementPreBuiltCount. GetPlayerBuiltCount subtracts it, and
    /// ResetGpuiCountsForMyMachines sizes shaderSeedValues to this plus one.
    /// </summary>
    public int preBuiltCount;




    /// <summary>
    /// Holds slot indices in a stable order. RunFunctionOnAllActiveInOrder iterates it and CopyTo
    /// syncs visuals from it.
    /// </summary>
    public readonly List<int> _sortedIndices = new();
    /// <summary>
    /// InitSharedLists can swap indicesOnMap, indicesWithCollision and indicesVisibleNow for lists
    /// owned by the caller. After that, a Clear or Add here also changes what every other holder of
    /// the same list sees.
    /// </summary>
    public List<int> indicesOnMap = new();
    public List<int> indicesWithCollision = new();
    /// <summary>
    /// Slots waiting for a collider rebuild. MarkCollisionForRebuild and
    /// UpdateMachineColliderChanges add to it without duplicates, and HandleRebuiltColliders
    /// empties it.
    /// </summary>
    public List<int> needRebuiltCollision = new();
    /// <summary>
    /// Slot indices the last visibility pass found visible. Its previous contents are the baseline
    /// when UpdateRangeListDataAndTrackChanges works out what was added and removed.
    /// </summary>
    public List<int> indicesVisibleNow = new();

    /// <summary>
    /// Prefab pools, one stack per entry, indexed by (int)MachineTypeEnum in TryGetVisualsPrefab
    /// and ClearPrefabInstance. ResyncVisualsLists sizes the array, and each stack is created on
    /// first use.
    /// </summary>
    public Stack<MachineVisuals<T, V>>[] visualsPools;


    /// <summary>
    /// Scratch lists for UpdateRangeListDataAndTrackChanges and UpdateRangeListData, reused so a
    /// pass allocates nothing. Their contents hold only until the next call of either method.
    /// </summary>
    public List<int> _tempListAdded = new();
    public List<int> _tempListDeleted = new();
    public List<int> _tempListPrev = new();
    /// <summary>
    /// Compared with a squared distance, so 9.0 means the player has to move more than 3 units from
    /// lastPlayerPos before distances are refreshed.
    /// </summary>
    public const float DIST_THRESHOLD_FOR_PLAYER_DIST_RECALC = 9.0f;


    public int curMachinesPlayingAudio;
    public bool contributesToMusicIntensity;

    /// <summary>
    /// Handed to callers through IMachineList; CheckMachineListForRebuildOnMap reads typeIndex from
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IMachineDefinition GetSourceDef()
    {
        return sourceDef;
    }


    /// <summary>
    /// Adds one save entry per slot of myArray, live or not, so the k-th entry this call adds
    /// describes slot k. Dead slots get a placeholder with indexInArray -1 and only the type set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAllInInstanceOrder(SaveState saveData)
    {
        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i))
            {
                ref T curInst = ref myArray[i];
                var item = SaveStateDataHelper(ref curInst, saveData);

                item.indexInArray = i;
            }
            else
            {
                var item = new SaveState.BuildableSaveData();
                item.indexInArray = -1;
                item.typeEnum = this.typeEnum;
                saveData.MachineLists[(int)this.typeEnum].Add(item);
            }
        }
    }

    /// <summary>
    /// Adds entries for live slots only, in slot order. Because gaps are skipped, an entry's
    /// position in the list does not match its slot.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAll(SaveState saveData)
    {
        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i))
            {
                ref var curInst = ref myArray[i];
                var item = SaveStateDataHelper(ref curInst, saveData);

                item.indexInArray = i;
            }
        }
    }

    /// <summary>
    /// Fills the fields every type shares (ID, voxel position, yaw, type) and lets the definition
    /// add its own through SaveStateData. It then appends the entry to the MachineLists bucket
    /// indexed by this type and returns it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SaveState.BuildableSaveData SaveStateDataHelper(ref T inst, SaveState saveState)
    {
        var item = new SaveState.BuildableSaveData();
        item.id = (int)inst.myCommon.ID;
        item.position = inst.myCommon.myGrid.voxelPos;
        item.yaw = inst.myCommon.myGrid.yaw;
        item.typeEnum = this.typeEnum;
        sourceDef.SaveStateData(ref inst, ref item);

        saveState.MachineLists[(int)this.typeEnum].Add(item);
        return item;
    }

    /// <summary>
    /// Points the three index lists at the caller's lists; the ref parameters are only read. From
    /// then on this list writes straight into the shared storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitSharedLists(ref List<int> sharedCollisionList, ref List<int> sharedMapList, ref List<int> sharedVisibleList)
    {
        indicesWithCollision = sharedCollisionList;
        indicesOnMap = sharedMapList;
        indicesVisibleNow = sharedVisibleList;
    }

    /// <summary>
    /// Copies settings from the definition, allocates full slot capacity and hooks count-change
    /// events, then decides which other events matter. A type whose visuals depend only on the
    /// machine itself, or that needs no permanent animation updates, stops there and gets none of
    /// the MachineRefresher hooks below. Other types subscribe to list, map and player-distance
    /// events and, depending on what they rely on, to collider, rotation, occlusion and power
    /// events. Each call adds its handlers again, and nothing in this class removes them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Init(V machineDef)
    {
        updateFrequency = machineDef.updateFrequency;
        sourceDef = machineDef;

        canEverUsePower = machineDef.myDef.myPowerInfo.canEverUsePower;

        // Full capacity is allocated up front. Add returns default once curCount reaches this
        // length and no freed slot is left.
        myArray = new T[GameLimits.machineMax];

        // Builds and machine deaths raised elsewhere call MarkCountChange on this list.
        GenericMachinePlopper.postBuildMachine += MarkCountChange;
        InstanceDamageable.onMachineDied += MarkCountChange;

        this.portTypes = machineDef.myPortData.portTypes;

        usesPrefabInstances = machineDef.uniqueBehaviourData != null;

        shouldUpdatePlayerDistThisFrame = true;

        // Dependency tests. For example, a type with hasCollision, mapDependentChangeType above
        // None, no custom map markers and occlusion culling on is map-, collider- and
        // occlusion-dependent. Without a map change type, only animatesCollider makes a type
        // collider-dependent.
        var canUsePower = machineDef.myDef.myPowerInfo.canEverUsePower;
        var mapDependent = (!machineDef.myDef.myVisInfo.usesCustomMapMarkerData && machineDef.mapDependentChangeType > MapDependentChangeType.None);
        var collisionData = machineDef.myDef.collisionData;
        var colliderDependent = (collisionData.animatesCollider ||
                                 (machineDef.mapDependentChangeType > MapDependentChangeType.None &&
                                  (collisionData.hasCollision || collisionData.hasAreaCollision)));
        var occlusionDependent = (!machineDef.myDef.myVisInfo.ignoresOcclusionCulling && (mapDependent || colliderDependent));
        var requiresIsPowered = canUsePower && machineDef.myDef.myPowerInfo.behavesDifferentlyBasedOnPowerState;

        // True when nothing outside the machine changes how it looks: no map, collider, occlusion
        // or power-state dependency.
        bool onlyDependsOnMachine = !(mapDependent || colliderDependent || occlusionDependent || requiresIsPowered);

        if (onlyDependsOnMachine)
            return;

        // Dependent types also stop here unless the definition asks for permanent animation
        // updates, so their lists are never hooked to the refresher below.
        if (machineDef.myDef.myVisInfo.requiresPermanentAnimationUpdates == false)
            return;


        MachineRefresher.OnListsChanged += UpdateListRefs;
        MachineRefresher.OnMapRefreshCheck += CheckIfMapNeedsRefresh;
        MachineRefresher.OnMapRefresh += RefreshProximityLists;

        MachineRefresher.OnUpdatePlayerDist += UpdatePlayerPos;

        // Starts dirty so the first refresh after Init does a full hologram and visibility pass.
        hasChangedHologram = true;
        hasUpdatedVisibility = true;

        MachineRefreshUpdateHelper.AddMachineListForCheckFunctsRunThisFrame(this);

        // These anonymous handlers capture this list and no reference to them is kept, so they
        // cannot be unsubscribed one by one.
        CameraController.onCameraMoved += () => hasUpdatedVisibility = true;
        CameraController.onMapWasClosed += (b) => needsToRebuildMapMarkers = true;

        // Collider-dependent types start with an empty rebuild queue marked as current.
        // MachineManager's rebuild event then clears the queue each time colliders are redone.
        if (colliderDependent)
        {
            portTypesToRebuild = new HashSet<PortType>();
            colIndicesRebuilt = true;
            needRebuiltCollision.Clear();

            MachineManager.OnColliderListsRebuilt += HandleRebuiltColliders;
        }

        // RunVisualUpdates joins the master update only for types with a map, collider or
        // occlusion dependency.
        if (mapDependent || colliderDependent || occlusionDependent)
            MachineRefresher.OnMasterUpdate += RunVisualUpdates;

        // Types that can rotate drop their derived map state whenever the lists are rebuilt and
        // reset.
        if (machineDef.rotationInfo.hasRotation)
            MachineRefresher.OnListsRebuildAndReset += PartialDataReset;

        // Map-dependent types snapshot the local player's position and look, and re-request
        // markers when a player joins an integrated server. They then clear their map indices
        // through PartialDataReset so the indices are built fresh.
        if (mapDependent)
        {
            mapIndicesRebuilt = true;
            needsToRebuildMapMarkers = true;
            playerPos = GS.LocalPlayerPos;
            playerLook = GS.LocalPlayerLook;
            if (GS.IsIntegratedServer)
                NetworkManagerNetcode.MainInstance.OnPlayerAdded += (n) => needsToRebuildMapMarkers = true;
            PartialDataReset();
        }

        if (occlusionDependent)
        {
            MachineManager.OnListsRebuilt += ResetListOfNonOccludedMachines;
        }

        if (requiresIsPowered)
        {
            MachineRefreshUpdateHelper.AddMachineListForDoubleUpdatesOnPowerEvent(this);

            // PowerManager is static per T and V, so every list of this type whose Init gets here
            // adds its own handler, and all of those handlers run for each power event. Gaining
            // power sets isPowered. Losing it also zeroes myGpuiState, turning off every mesh
            // layer bit until an update sets them again.
            PowerGroup.PowerManager.OnPowerChanged += (ref T inst) =>
            {
                inst.myCommon.isPowered = true;
                ((IMachineList)this).MarkHologramChange(inst.myCommon.myGenericRef);
            };
            PowerGroup.PowerManager.OnPowerLost += (ref T inst) =>
            {
                inst.myCommon.isPowered = false;
                inst.myCommon.myGpuiState = 0;
                ((IMachineList)this).MarkHologramChange(inst.myCommon.myGenericRef);
            };
        }
    }

    /// <summary>
    /// Registers the list with GPUI_Manager and builds the per-layer GPU instancing data. Lists of
    /// types that cannot carry resources are inserted at the front of machineLists and carriers are
    /// appended, so each non-carrier registered here lands ahead of the carriers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void InitResourcesAndMeshes()
    {
        if (sourceDef.myDef.myResInfo.canCarryAnyResources)
        {
            GPUI_Manager.machineLists.Add(this);
        }
        else
        {
            GPUI_Manager.machineLists.Insert(0, this);
        }

        
        if (sourceDef.myDef.myResInfo.canCarryAnyResources)
        {
            // Only carriers build allMyResTypes here. Other lists keep theirs until
            // RefreshListRefs or SetupVisuals rebuilds it.
            allMyResTypes = new List<V>();

            foreach (var machineD in GS.defDict)
            {
                if ((machineD.Value.myDef.myResInfo.allowedResources &
                     sourceDef.myDef.myResInfo.canCarryResources) != 0)
                {
                    allMyResTypes.Add((V)machineD.Value);
                }
            }
        }

        staticGpuiForMachineType = new List<DataForGPUI>();

        allGpuiForMachineType = new List<DataForGPUI>();


        // Both materials are looked up by index in AssetLinkMono.matList and cast, so an entry
        // that is not a Material throws an InvalidCastException.
        var defaultMat = (Material)AssetLinkMono.matList[sourceDef.myDef.myVisInfo.defaultMat];
        var brightMat = (Material)AssetLinkMono.matList[sourceDef.myDef.myVisInfo.brightMat];


        // Appends layer i's runtime mesh and a material to the list under every key of that layer:
        // layers 0 and 1 get the default material, later layers the bright one. There is no
        // duplicate check here; RefreshListRefs does the same step but skips pairs already
        // present.
        for (int i = 0; i < sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild.Count; i++)
        {
            foreach (var key in sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i].Keys)
                sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i][key].Add((sourceDef.myDef.gpuiInfo.gpuiRuntimeMesh[i], i < 2 ? defaultMat : brightMat));
        }

        // One DataForGPUI per layer, so allGpuiForMachineType[j] lines up with
        // gpuiRuntimeToBuild[j] and with bit 1 << j.
        for (int i = 0; i < sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild.Count; i++)
        {
            allGpuiForMachineType.Add( new DataForGPUI(sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i]));
        }


    }

    /// <summary>
    /// Refreshes playerPos from the current player's hologram origin, but accepts the move only
    /// once its squared distance from lastPlayerPos exceeds 9. From (0,0,0), a step to (2,0,2)
    /// gives 8, so lastPlayerPos stays put. Moving on to (3,0,1) gives 10, so lastPlayerPos becomes
    /// (3,0,1) and visibility is marked dirty. Small steps therefore add up until they cross the
    /// threshold.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePlayerPos()
    {
        // With no current player, the flags are left exactly as they were.
        if (GS.CurPlayerControl==null) return;

        playerPos = GS.CurPlayerControl.GetHologramOrigin();

        var normalMoveDist = Vector3.SqrMagnitude(lastPlayerPos - playerPos);
        var needsMoveUpdate = normalMoveDist > DIST_THRESHOLD_FOR_PLAYER_DIST_RECALC;

        shouldUpdatePlayerDistThisFrame = needsMoveUpdate;

        if (!needsMoveUpdate)
            return;

        lastPlayerPos = playerPos;
        hasUpdatedVisibility = true;
    }

    /// <summary>
    /// Runs BaseUpdate on every live slot, then copies the updated struct into its visuals record.
    /// The copy is needed because backingInstance holds its own copy and RunVisualUpdates reads
    /// instance state from there. Every live slot must already have a visuals index from
    /// SetupVisuals.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        for (int i = 0; i < myArray.Length; i++)
        {
            if (!IsValidIndex(i))
                continue;

            ref T curInst = ref myArray[i];
            
            BaseUpdate(ref curInst, shouldElapseTime, isRefresh);

            ref var visData = ref visualsList[curInst.myCommon.indexForVisuals];
            visData.backingInstance = curInst;
        }
    }

    /// <summary>
    /// Moves GPU instancing state between the instance and its visuals record around UpdateMachine.
    /// Real machines start from the record's gpuiState and write the result back; holograms and
    /// blueprints keep their own state and leave the record's gpuiState alone. Charge-state flags
    /// are ORed in, so they can add bits but never clear any, and the persistent state is always
    /// copied to the record.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BaseUpdate(ref T curInst, bool shouldElapseTime, bool isRefresh)
    {
        // Ages the time since the last port-type change; NeedsToUpdatePorts compares it with
        // GameLimits.PortTypeRefreshTime.
        curInst.myCommon.timeSinceLastPortTypeChange += GameLimits.DeltaTime;


        var idx = curInst.myCommon.indexForVisuals;

        ref var visData = ref visualsList[idx];

        var hologramOrBlueprint = (curInst.myCommon.GetIsHologram() == true || curInst.myCommon.GetIsBlueprint() == true);

        if (hologramOrBlueprint == false)
            curInst.myCommon.myGpuiState = visData.gpuiState;

        var wasJustRebuilt = false;

        // UpdateMachine receives the visuals record by ref. It reports through wasJustRebuilt
        // whether the machine was just rebuilt, which feeds the charge-state flags below.
        curInst.UpdateMachine(ref visData, shouldElapseTime, out wasJustRebuilt);

        curInst.myCommon.myGpuiState |= MachineRefreshUpdateHelper.GetChargeStateUpdateFlags(curInst.myCommon.ID,
            curInst.myCommon.chargeState, wasJustRebuilt, isRefresh);

        if (hologramOrBlueprint == false)
            visData.gpuiState = curInst.myCommon.myGpuiState;

        visData.persistentState = curInst.myCommon.persistentState;
    }

    /// <summary>
    /// Returns prefab visuals only when all of these hold: the ref is valid and of this type, the
    /// type uses prefab instances, the instance has a visuals record, and that record holds a
    /// MachineVisuals&lt;T, V&gt;. In every other case it yields false with a null prefab.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetMachineVisuals(in GenericMachineInstanceRef instRef, out MachineVisuals<T, V> visualsPrefabInstance)
    {
        visualsPrefabInstance = null;
        if (instRef.IsValidInstance() == false || instRef.TypeEnum != typeEnum)
            return false;

        var curInst = GetIndex(instRef.index);

        if (usesPrefabInstances == false || curInst.myCommon.indexForVisuals == -1)
            return false;

        ref var visData = ref visualsList[curInst.myCommon.indexForVisuals];

        if (visData.prefabObj == null)
            return false;

        visualsPrefabInstance = visData.prefabObj as MachineVisuals<T, V>;

        return visualsPrefabInstance != null;
    }

    /// <summary>
    /// The linear Contains keeps duplicates out of the queue, and the list is marked stale only
    /// when a slot is newly queued.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCollisionForRebuild(in int itemIndex)
    {
        if (needRebuiltCollision.Contains(itemIndex) == false)
        {
            needRebuiltCollision.Add(itemIndex);
            colIndicesRebuilt = false;
        }
    }
    /// <summary>
    /// Stores the pending yaw on the instance and flags the list, but does not apply the rotation
    /// itself. Invalid refs and refs of other types are ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw)
    {
        if (instRef.IsValidInstance() == false || instRef.TypeEnum != typeEnum)
            return;

        ref var curInst = ref GetIndex(instRef.index);
        curInst.rotation.newYawRot = newYaw;
        hasRotated = true;
        hasUpdatedVisibility = true;
    }

    /// <summary>
    /// Handles a pending map-marker request. When the map is viewable, it takes the map-type list
    /// from the shared static cache, and builds and publishes that list from typedMachineList only
    /// when no cache exists yet. Whether or not the map is viewable, the request is then consumed:
    /// the pending flag is cleared and mapIndicesRebuilt is set to false, so RefreshProximityLists
    /// rebuilds indicesOnMap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckIfMapNeedsRefresh(ref IMachineList[] typedMachineList)
    {
        var rebuildMapMarkers = needsToRebuildMapMarkers && CameraController.IsMapAndSargeViewable();

        if (rebuildMapMarkers)
        {
            var validCache = MachineList<GenericMachineInstanceRef>.typedList.sharedMapMachineTypes;
            if (validCache != null)
            {
                sharedMapMachineTypes = validCache;

                if (needsToRebuildMapMarkers)
                {
                    needsToRebuildMapMarkers = false;
                    mapIndicesRebuilt = false;
                }

                return;
            }
            else
            {
                CheckMachineListForRebuildOnMap(typedMachineList);
                MachineList<GenericMachineInstanceRef>.typedList.sharedMapMachineTypes = sharedMapMachineTypes;
            }
        }

        if (needsToRebuildMapMarkers)
        {
            needsToRebuildMapMarkers = false;
            mapIndicesRebuilt = false;
        }
    }

    /// <summary>
    /// True as soon as any live slot with valid ports changed port type less than
    /// PortTypeRefreshTime ago. Destroy sets a freed slot's timer to that limit, so such a slot
    /// would fail this test anyway.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool NeedsToUpdatePorts()
    {
        for (int i = 0; i < myArray.Length; i++)
        {
            var isValid = IsValidIndex(i);
            if (isValid == false || myArray[i].myCommon.ValidPorts() == false)
                continue;

            ref var inst = ref myArray[i];

            if (inst.myCommon.timeSinceLastPortTypeChange < GameLimits.PortTypeRefreshTime)
                return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFlagForMapRefresh()
    {
        needsToRebuildMapMarkers = true;
    }

    /// <summary>
    /// Appends the prefabManagerId of each prototype in curSet that list lacks, and returns true
    /// only when none had to be added; an empty set returns true. ElementAt walks the set from the
    /// start on every step, so the loop's cost grows with the square of the set size.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateSharedMapMarkerList(HashSet<GPUInstancer.GPUInstancerPrefabPrototype> curSet, List<int> list)
    {
        var allContained = true;

        var curStateCount = curSet.Count;

        for (int i = 0; i < curStateCount; i++)
        {
            var myPrototype = curSet.ElementAt(i);
            var myId = myPrototype.prefabManagerId;
            var contained = list.Contains(myId);
            allContained &= contained;

            if (contained == false)
                list.Add(myId);
        }

        return allContained;
    }

    /// <summary>
    /// Rebuilds everything derived from the definition: allMyResTypes for every type, not just
    /// carriers, the mesh and material pairs per layer, and all the layer lists. It replaces
    /// allGpuiForMachineType with new DataForGPUI objects, so member lists and counts gathered in
    /// the old ones are dropped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshListRefs()
    {
        hasUpdatedVisibility = true;

        allMyResTypes = new List<V>();

        foreach (var machineD in GS.defDict)
        {
            if ((machineD.Value.myDef.myResInfo.allowedResources &
                sourceDef.myDef.myResInfo.canCarryResources) != 0)
            {
                allMyResTypes.Add((V)machineD.Value);
            }
        }

        staticGpuiForMachineType = new List<DataForGPUI>();
        dynamicGpuiForMachineType = new List<DataForGPUI>();
        staticMapGpuiForMachineType = new List<DataForGPUI>();
        dynamicMapGpuiForMachineType = new List<DataForGPUI>();

        allGpuiForMachineType = new List<DataForGPUI>();

        var defaultMat = (Material)AssetLinkMono.matList[sourceDef.myDef.myVisInfo.defaultMat];
        var brightMat = (Material)AssetLinkMono.matList[sourceDef.myDef.myVisInfo.brightMat];
        for (int i = 0; i < sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild.Count; i++)
        {
            // Each layer's mesh and material are added once, however often the lists refresh.
            var meshAndMat = (sourceDef.myDef.gpuiInfo.gpuiRuntimeMesh[i], i < 2 ? defaultMat : brightMat);
            foreach (var key in sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i].Keys)
                if (!sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i][key].Contains(meshAndMat))
                    sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i][key].Add(meshAndMat);
        }



        // Sorts each layer by its keys. A layer with keys OncePerSecond and EveryFrame lands once
        // in the dynamic list and once in the static list; one with two keys other than
        // OncePerSecond lands twice in the static list.
        for (int i = 0; i < sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild.Count; i++)
        {
            allGpuiForMachineType.Add( new DataForGPUI( sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i]));

            foreach (var key in sourceDef.myDef.gpuiInfo.gpuiRuntimeToBuild[i].Keys)
            {
                if (key == VisualsUpdateFrequency.OncePerSecond)
                {
                    dynamicGpuiForMachineType.Add(allGpuiForMachineType[i]);
                }
                else
                {
                    staticGpuiForMachineType.Add(allGpuiForMachineType[i]);
                }
            }

            staticMapGpuiForMachineType.Add(allGpuiForMachineType[i]); // to at least index into the prototypes.
        }

    }

    /// <summary>
    /// A type with no port set, or an empty one, has only Standard ports; otherwise the set
    /// decides. For example, a null portTypes answers true for Standard and false for any other
    /// port type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPorts(PortType type)
    {
        return ((portTypes == null || portTypes.Count == 0) && type == PortType.Standard) || (portTypes != null && portTypes.Contains(type));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkPortsForRebuild(PortType type)
    {
        portTypesToRebuild.Add(type);
    }

    /// <summary>
    /// Every count change marks visibility dirty. An erase also marks the map, collider and
    /// occlusion lists stale and requests new map markers, since the removed slot may still appear
    /// in those lists.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCountChange(bool isErase = false)
    {
        hasUpdatedVisibility = true;

        if (isErase)
        {
            mapIndicesRebuilt = false;
            colIndicesRebuilt = false;
            occlusionIndicesRebuilt = false;

            needsToRebuildMapMarkers = true;
        }
    }

    /// <summary>
    /// The ref is not inspected: any hologram change flags the whole list for a hologram and
    /// visibility pass.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkHologramChange(in GenericMachineInstanceRef machineRef)
    {
        hasChangedHologram = true;
        hasUpdatedVisibility = true;
    }

    /// <summary>
    /// For each layer, points the first count current arrays at the layer's position arrays. It
    /// then sizes GPUI_Manager.shaderSeedValues to preBuiltCount + 1 entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetGpuiCountsForMyMachines()
    {
        foreach (DataForGPUI data in allGpuiForMachineType)
        {
            for (int j = 0; j < data.count; j++)
            {
                data.curPositionArrays[j] = data.positionArrays[j];
            }
        }

        DynamicArray<Vector4>.Resize(ref GPUI_Manager.shaderSeedValues, preBuiltCount + 1);

    }

    /// <summary>
    /// Rebuilds the stale proximity lists while holding GPUI_Manager's write lock, so other users
    /// of machineListLock cannot interleave with the rebuild. forceRebuildMaps and
    /// forceRebuildOcclusion rebuild those lists even when their flags say they are current; the
    /// collider queue has no force option.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RefreshProximityLists(bool forceRebuildMaps, bool forceRebuildOcclusion)
    {
        GPUI_Manager.machineListLock.EnterWriteLock();

        if (mapIndicesRebuilt == false || forceRebuildMaps)
        {
            indicesOnMap.Clear();
            ResetListOfMachinesInMapProximity();
        }
        if (colIndicesRebuilt == false)
        {
            UpdateMachineColliderChanges();
        }
        if (occlusionIndicesRebuilt == false || forceRebuildOcclusion)
        {
            ResetListOfNonOccludedMachines();
        }

        GPUI_Manager.machineListLock.ExitWriteLock();

    }

    /// <summary>
    /// Queues collider rebuilds for live slots that have colliders and had a special rebuild
    /// recently. When a focus machine of this type applies, only machines whose cell bounds overlap
    /// the focus machine's bounds grown by 3 cells on every side are queued. For example, bounds at
    /// position (10,0,10) with size (2,1,2) become position (7,-3,7) with size (8,7,8).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateMachineColliderChanges()
    {
        // The selected machine is the focus, unless GS.specificInstances is set, in which case its
        // first entry replaces it.
        var focusMachine = SelectionManager.GetMachineByRef(GS.CurLocalPlayerSelect);
        if (GS.specificInstances != null)
            focusMachine = GS.specificInstances[0];

        var affectedZone = default(BoundsInt);
        var affectsZone = (focusMachine.GetIsValidIndex() && focusMachine.TypeEnum == typeEnum && focusMachine.GetIsPreRefactored() == false);
        if (affectsZone)
        {
            var c = focusMachine.myCommon;
            var t = focusMachine.TypeEnum;
            affectedZone = GridSpreadHelpers.CalculateCurrentCellBoundsInt(t,ref c);
            affectedZone.position -= Vector3Int.one * 3;
            affectedZone.size += Vector3Int.one * 6;
        }

        for (int i = 0; i < myArray.Length; i++)
        {
            var isValid = IsValidIndex(i);
            // Dead slots, slots without a valid collider and slots already queued are skipped.
            if (isValid == false || myArray[i].myCommon.ValidCollider() == false || needRebuiltCollision.Contains(i))
                continue;

            ref var inst = ref myArray[i];
            // Only machines whose last special rebuild is younger than
            // timeBeforeRebuildDynamicCollisionWhilePreviouslyPlowed are candidates.
            if (inst.myCommon.timeSinceLastSpecialRebuild < MachineRefresher.timeBeforeRebuildDynamicCollisionWhilePreviouslyPlowed)
            {
                if (affectsZone)
                {
                    if (!IsInZone(inst, affectedZone))
                        continue;
                }

                needRebuiltCollision.Add(i);

                colIndicesRebuilt = false;
            }
        }
    }
    /// <summary>
    /// Raised through MachineManager.OnColliderListsRebuilt: all queued colliders are now rebuilt,
    /// so the queue is emptied and marked current.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleRebuiltColliders()
    {
        colIndicesRebuilt = true;
        needRebuiltCollision.Clear();
    }

    /// <summary>
    /// Refills indicesOnMap with the visuals indices (not slot indices) of live slots that
    /// MachineRefreshUpdateHelper says should show on the map. Types with no map change type leave
    /// the list untouched. When the map is not viewable, the list stays empty and mapIndicesRebuilt
    /// stays false, so each later RefreshProximityLists call tries again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetListOfMachinesInMapProximity()
    {
        if (sourceDef.mapDependentChangeType == MapDependentChangeType.None)
            return;

        indicesOnMap.Clear();


        var showMapAndSarge = CameraController.IsMapAndSargeViewable();
        if (showMapAndSarge == false)
            return;

        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            var inst = myArray[i];
            var c = inst.myCommon;
            var visDataIndex = myArray[i].myCommon.indexForVisuals;
            if (MachineRefreshUpdateHelper.CheckIfMachineListNeedsToBeOnMap(ref c, ref visualsList[visDataIndex], showMapAndSarge, sourceDef.mapDependentChangeType))
                indicesOnMap.Add(visDataIndex);
        }
        mapIndicesRebuilt = true;
    }
    /// <summary>
    /// Rebuilds one bounding box per slot of myArray, runs CalculateVisibilityJob over them and
    /// diffs the visible slot indices against indicesVisibleNow. Types that ignore occlusion
    /// culling keep their lists as they are. Every slot needs a usable indexForVisuals, because
    /// each one is looked up in visualsList whether or not it is live.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void ResetListOfNonOccludedMachines()
    {
        if (sourceDef.myDef.myVisInfo.ignoresOcclusionCulling)
            return;

        // Keeps the old flags so each slot's active state carries over. Any slot beyond the old
        // length becomes inactive. The old lists are disposed once replaced.
        var previousIsActive = IsActive;

        // InstancesBounds is replaced wholesale, and its old buffer is disposed first.
        if (InstancesBounds.IsCreated)
            InstancesBounds.Dispose();
        InstancesBounds = new NativeList<InstanceAABB>(myArray.Length,Allocator.Persistent);
        IsActive = new NativeList<bool>(myArray.Length, Allocator.Persistent);

        for (int i = 0; i < myArray.Length; i++)
        {
            ref var curInst = ref myArray[i];

            ref var cmInfo = ref curInst.myCommon;

            ref var visData = ref visualsList[cmInfo.indexForVisuals];
            var cGridInfo = cmInfo.myGrid;

            var cMachineContentAABB = new InstanceAABB();
            cMachineContentAABB.InstanceId = cmInfo.indexForVisuals;

            // The first pair spans voxelPos.x to voxelPos.x + sizeX grid elements and the last
            // pair spans voxelPos.z to voxelPos.z + sizeZ, with the two sizes swapped when
            // CheckRotation is false; zMinInPlot and zMaxInPlot fill the middle pair. With
            // gridElementSize 2, voxelPos.x 4, voxelPos.z 6, sizeX 3 and sizeZ 1, the first pair
            // is 8 to 14 and the last 12 to 14; swapped, they are 8 to 10 and 12 to 18.
            var size = GameLimits.gridElementSize;
            var isRotated = (!cGridInfo.CheckRotation());
            if (isRotated)
            {
                var sizeX = cGridInfo.sizeX;
                var sizeZ = cGridInfo.sizeZ;
                var voxelPos = cGridInfo.voxelPos;
                cMachineContentAABB.SetMinAndMax(voxelPos.x * size, (voxelPos.x + sizeZ) * size, cGridInfo.zMinInPlot, cGridInfo.zMaxInPlot, voxelPos.z * size, (voxelPos.z + sizeX) * size);
            }
            else
            {
                var sizeX = cGridInfo.sizeX;
                var sizeZ = cGridInfo.sizeZ;
                var voxelPos = cGridInfo.voxelPos;
                cMachineContentAABB.SetMinAndMax(voxelPos.x * size, (voxelPos.x + sizeX) * size, cGridInfo.zMinInPlot, cGridInfo.zMaxInPlot, voxelPos.z * size, (voxelPos.z + sizeZ) * size);
            }
            // The box is then moved by the visuals record's worldSpaceCenter and given its area
            // from its extents.
            cMachineContentAABB.ShiftByOrigin(visData.worldSpaceCenter);

            cMachineContentAABB.SetArea(cMachineContentAABB.ExtentsArea);

            InstancesBounds.Add(cMachineContentAABB);
            IsActive.Add(previousIsActive.IsCreated && i < previousIsActive.Length && previousIsActive[i]);

        }
        if (previousIsActive.IsCreated)
            previousIsActive.Dispose();

        // Chunk counts are the map extent divided by CHUNK_SIZE, plus one. For example, a
        // MapMaxXPlusOne of 100 with a chunk size of 32 gives 100 / 32 = 3, plus 1 = 4 chunks
        // along x.
        var jobData = new CalculateVisibilityJob()
        {
            IsChunkVisible = CullingChunkHelpers.IsChunkVisible,
            InstancesBounds = InstancesBounds.AsDeferredJobArray(),
            CurrentlyVisibleIndices = CullingChunkHelpers.VisibleIndices,
            IsActive = IsActive.AsDeferredJobArray(),
            TotalCount = myArray.Length,
            VoxelXNum = 1 + GridManager.MapMaxXPlusOne / InstanceAABB.CHUNK_SIZE,
            VoxelZNum = 1 + GridManager.MapMaxZPlusOne / InstanceAABB.CHUNK_SIZE,
        };

        // Runs synchronously. The job writes into the shared CullingChunkHelpers.VisibleIndices,
        // which is cleared first.
        CullingChunkHelpers.VisibleIndices.Clear();
        jobData.Schedule(default).Complete();

        // The diff is against the job's visible indices. Rebuilt means "nothing new was added". A
        // false result forces another visibility pass.
        var visibleIndices = new List<int>();
        // The job's NativeList is copied into a managed List because
        // UpdateRangeListDataAndTrackChanges takes one.
        for (int i = 0; i < CullingChunkHelpers.VisibleIndices.Length; i++)
            visibleIndices.Add(CullingChunkHelpers.VisibleIndices[i]);
        occlusionIndicesRebuilt = UpdateRangeListDataAndTrackChanges(LookupType.VisLookup, visibleIndices);

        if (occlusionIndicesRebuilt == false)
            hasUpdatedVisibility = true;
    }


    /// <summary>
    /// Job-based counterpart of UpdateRangeListDataAndTrackChanges. It snapshots the chosen list
    /// into previousVisibleIndices, empties the list, lets FindDifferencesToPreviousIndicesJob fill
    /// addedIndices and removedIndices, then refills the list from currentlyVisibleIndices. The job
    /// walks both lists from their ends and expects each to be in ascending order. Unlike the
    /// managed version, it returns nothing and does not mark any list stale.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateRangeListDataAndTrackChangesJob(LookupType lookupType, NativeList<int> previousVisibleIndices,
        NativeList<int> currentlyVisibleIndices, NativeList<int> addedIndices, NativeList<int> removedIndices)
    {
        // The caller's list is cleared and reused as the snapshot, so whatever it held is lost.
        previousVisibleIndices.Clear();
        switch (lookupType)
        {
            case LookupType.MapLookup:
                for (var i = 0; i < indicesOnMap.Count; i++)
                    previousVisibleIndices.Add(indicesOnMap[i]);
                break;
            case LookupType.ColLookup:
                for (var i = 0; i < indicesWithCollision.Count; i++)
                    previousVisibleIndices.Add(indicesWithCollision[i]);
                break;
            case LookupType.VisLookup:
                for (var i = 0; i < indicesVisibleNow.Count; i++)
                    previousVisibleIndices.Add(indicesVisibleNow[i]);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(lookupType), lookupType, null);
        }

        switch (lookupType)
        {
            case LookupType.MapLookup:
                indicesOnMap.Clear();
                break;
            case LookupType.ColLookup:
                indicesWithCollision.Clear();
                break;
            case LookupType.VisLookup:
                indicesVisibleNow.Clear();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(lookupType), lookupType, null);
        }


        var jobData = new FindDifferencesToPreviousIndicesJob()
        {
            IsActive = IsActive.AsDeferredJobArray(),
            CurrentlyVisibleIndices = currentlyVisibleIndices,
            PreviouslyVisibleIndices = previousVisibleIndices,
            RemovedIndices = removedIndices,
            AddedIndices = addedIndices
        };

        jobData.Schedule(default).Complete();

        switch (lookupType)
        {
            case LookupType.MapLookup:
                for (var i = 0; i < currentlyVisibleIndices.Length; i++)
                    indicesOnMap.Add(currentlyVisibleIndices[i]);
                break;
            case LookupType.ColLookup:
                for (var i = 0; i < currentlyVisibleIndices.Length; i++)
                    indicesWithCollision.Add(currentlyVisibleIndices[i]);
                break;
            case LookupType.VisLookup:
                for (var i = 0; i < currentlyVisibleIndices.Length; i++)
                    indicesVisibleNow.Add(currentlyVisibleIndices[i]);
                break;
        }

        // Removed indices are copied to _tempListDeleted so the visuals sync below can use them
        // for map and collider lookups.
        _tempListDeleted.Clear();
        for (var i = 0; i < removedIndices.Length; i++)
            _tempListDeleted.Add(removedIndices[i]);

        // For the visibility lookup, every currently visible index is passed with addData true and
        // addInstance false. For map and collider lookups, only the removed indices are passed,
        // with both flags false.
        SyncVisualsToSortedIndices(lookupType == LookupType.VisLookup ? indicesVisibleNow : _tempListDeleted, lookupType == LookupType.VisLookup, false);
    }

    /// <summary>
    /// Managed diff of a new index list against the chosen stored list; the stored list is then
    /// replaced by the new one. Previous [2, 5, 7] and new [5, 7, 9] give added [9] and deleted
    /// [2], so the method returns false and marks that list stale. New [7, 5, 2] adds nothing and
    /// returns true. Contains on lists makes the diff quadratic but independent of order, and
    /// duplicates in the new list are kept.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateRangeListDataAndTrackChanges(LookupType lookupType, List<int> indicesList)
    {
        _tempListPrev.Clear();
        _tempListAdded.Clear();
        _tempListDeleted.Clear();

        switch (lookupType)
        {
            case LookupType.MapLookup:
                for (var i = 0; i < indicesOnMap.Count; i++)
                    _tempListPrev.Add(indicesOnMap[i]);
                break;
            case LookupType.ColLookup:
                for (var i = 0; i < indicesWithCollision.Count; i++)
                    _tempListPrev.Add(indicesWithCollision[i]);
                break;
            case LookupType.VisLookup:
                for (var i = 0; i < indicesVisibleNow.Count; i++)
                    _tempListPrev.Add(indicesVisibleNow[i]);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(lookupType), lookupType, null);
        }

        switch (lookupType)
        {
            case LookupType.MapLookup:
                indicesOnMap.Clear();
                break;
            case LookupType.ColLookup:
                indicesWithCollision.Clear();
                break;
            case LookupType.VisLookup:
                indicesVisibleNow.Clear();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(lookupType), lookupType, null);
        }

        for (var i = 0; i < indicesList.Count; i++)
            if (_tempListPrev.Contains(indicesList[i]) == false)
                _tempListAdded.Add(indicesList[i]);


        for (var i = 0; i < _tempListPrev.Count; i++)
            if (indicesList.Contains(_tempListPrev[i]) == false)
                _tempListDeleted.Add(_tempListPrev[i]);

        switch (lookupType)
        {
            case LookupType.MapLookup:
                for (var i = 0; i < indicesList.Count; i++)
                    indicesOnMap.Add(indicesList[i]);
                break;
            case LookupType.ColLookup:
                for (var i = 0; i < indicesList.Count; i++)
                    indicesWithCollision.Add(indicesList[i]);
                break;
            case LookupType.VisLookup:
                for (var i = 0; i < indicesList.Count; i++)
                    indicesVisibleNow.Add(indicesList[i]);
                break;
        }



        // This runs before the early return, so visuals are synced whether or not anything was
        // added.
        SyncVisualsToSortedIndices(lookupType == LookupType.VisLookup ? indicesVisibleNow : _tempListDeleted, lookupType == LookupType.VisLookup, false);

        var nothingAdded = _tempListAdded.Count == 0;

        // When nothing is new, the list's rebuilt flag stays as it was and true is returned.
        if (nothingAdded)
            return nothingAdded;

        switch (lookupType)
        {
            case LookupType.MapLookup:
                mapIndicesRebuilt = false;
                break;
            case LookupType.ColLookup:
                colIndicesRebuilt = false;
                break;
            case LookupType.VisLookup:
                occlusionIndicesRebuilt = false;
                break;
        }
        return nothingAdded;
    }


    /// <summary>
    /// Appends indicesList to indicesVisibleNow whatever lookupType says, and returns true when
    /// every index was already there. Indices already present are appended again. Only prefab setup
    /// runs for them (addData false, addInstance true), and any new index marks the occlusion list
    /// stale.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateRangeListData(LookupType lookupType, List<int> indicesList)
    {
        _tempListAdded.Clear();


        for (var i = 0; i < indicesList.Count; i++)
            if (indicesVisibleNow.Contains(indicesList[i]) == false)
                _tempListAdded.Add(indicesList[i]);



        for (var i = 0; i < indicesList.Count; i++)
            indicesVisibleNow.Add(indicesList[i]);

        SyncVisualsToSortedIndices(indicesList, false, true);


        var nothingAdded = _tempListAdded.Count == 0;

        if (nothingAdded == false)
            occlusionIndicesRebuilt = false;

        return nothingAdded;
    }




    /// <summary>
    /// Runs SetupVisuals for each live slot index in indicesList, in list order, passing addData
    /// and addInstance straight through. A null list, negative indices and dead slots are skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncVisualsToSortedIndices(
        List<int> indicesList,
        bool addData = true,
        bool addInstance = true
        )
    {
        if (indicesList == null)
            return;

        for (var i = 0; i < indicesList.Count; i++)
        {
            var instIndex = indicesList[i];
            if (instIndex < 0 || IsValidIndex(instIndex) == false)
                continue;
            SetupVisuals(instIndex, addData, addInstance);
        }
    }

    /// <summary>
    /// Replaces every visuals structure with an empty one sized by src.NumAllocated, dropping the
    /// old records without releasing their prefabs or meshes. The free-index stack starts empty, so
    /// the first SetupVisualsDataStruct for a real machine doubles visualsList and hands out
    /// indices from the old length upward.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResyncVisualsLists(IMachineList src)
    {
        visualsList = new StreamedMachineData<T, V>[src.NumAllocated];
        availableVisualIndices = new Stack<int>(src.NumAllocated);
        eraseHolograms = new List<StreamedHologramData>();
        visualsIndexMapping = new Dictionary<int, int>();
        visualsPools = new Stack<MachineVisuals<T, V>>[src.NumAllocated];
    }

    /// <summary>
    /// Looks up the slot's visuals record and releases its prefab; slots without a visuals index
    /// are left alone. Because T is a struct, inst is a copy of the slot.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearPrefabInstance(in int instIndex)
    {
        var inst = GetIndex(instIndex);
        if (inst.myCommon.indexForVisuals < 0)
            return;

        ref var visData = ref visualsList[inst.myCommon.indexForVisuals];

        ClearPrefabInstance(ref visData, ref inst);
    }

    /// <summary>
    /// Returns a prefab to its pool. Prefabs still prewarming are only deactivated and stay
    /// attached to the record. All others are removed from the uniqueID mapping, deactivated,
    /// cleared of data, detached from the record and pushed onto the pool for their typeEnum.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearPrefabInstance(ref StreamedMachineData<T, V> visData, ref T inst)
    {
        if (visData.prefabObj == null)
            return;
        var visInstance = visData.prefabObj as MachineVisuals<T, V>;
        if (visInstance == null)
            return;

        if (visInstance.isPreWarming == true)
        {
            visInstance.gameObject.SetActive(false);

            return;
        }

        var prev = visualsIndexMapping.Remove(visData.prefabObj.uniqueID, out int val);


        visInstance.gameObject.SetActive(false);

        visInstance.ClearData(ref inst, sourceDef,visData);

        visData.prefabObj = null;

        visualsPools[(int)visInstance.typeEnum].Push(visInstance);
    }

    /// <summary>
    /// Frees a slot's visuals. Real machines drop the backing copy and, if registered, leave the
    /// bot dependents list. The visuals index goes back to the free stack, prefab visuals return to
    /// their pool (otherwise the slot's GPU instancing meshes are removed), and active hologram
    /// transforms are released. The record is replaced with a fresh one at the end, after the erase
    /// animation has read it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveVisuals(int instIndex, bool showEraseAnim = false)
    {
        var inst = GetIndex(instIndex);
        var indexAmongMyType = inst.myCommon.indexForVisuals;
        if (indexAmongMyType < 0)
            return;

        ref var visData = ref visualsList[indexAmongMyType];

        if (inst.myCommon.isFake == false)
        {
            visData.backingInstance = new T();

            if (visData.botUpdateState > 0)
                MachineLists.botDependents[(int)typeEnum].Remove(instIndex);
        }

        availableVisualIndices.Push(indexAmongMyType);

        if (visData.prefabObj!=null)
            ClearPrefabInstance(instIndex);
        else
            GPUI_Manager.RemoveMeshesForOneItem((int)typeEnum,indexAmongMyType,visData.persistentState, allGpuiForMachineType);

        if (visData.hologramInfo.holo[1].matOn) visData.hologramInfo.holo[1].DeallocateTransforms();
        if (visData.hologramInfo.holo[0].matOn) visData.hologramInfo.holo[0].DeallocateTransforms();

        // The erase animation starts at a random UV offset in [0, 1]. PerfectSquare builder types
        // scale it to their grid footprint, so sizeX 3 and sizeZ 2 give (3, 2); other types use
        // (1, 1).
        if (showEraseAnim)
        {
            var minUv = Random.Range(.0f, 1.0f);

            var xMax = 1.0f;
            var zMax = 1.0f;

            var buildType = inst.myCommon.myBuilderType;

            if (buildType == BuilderInfo.SnapObjectType.PerfectSquare)
            {
                xMax = inst.myCommon.myGrid.sizeX;
                zMax = inst.myCommon.myGrid.sizeZ;
            }

            visData.hologramInfo.erase.hologramGpuiState = 0;
            visData.hologramInfo.erase.UpdateMatPropBlockForHologram(new Vector2(xMax, zMax), Quaternion.identity, inst.myCommon.indexForVisuals, ref allGpuiForMachineType, minUv);
            // Queued before visData is replaced below, so the animation keeps running after the
            // record is cleared.
            eraseHolograms.Add(visData.hologramInfo.erase);
        }

        visualsIndexMapping.Remove(instIndex);

        visData = new StreamedMachineData<T, V>();
    }




    /// <summary>
    /// Creates visuals until the pool holds maxToPreAllocate, stopping early if the definition
    /// returns anything other than a MachineVisuals&lt;T, V&gt;. A positive maxStepSize caps the
    /// time spent, in milliseconds, and is checked after each creation, so at least one visual is
    /// made. At 0.8 ms per creation and a cap of 2, the third creation reaches 2.4 ms and ends the
    /// loop.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PrepoolVisuals(int indexAmongMyType, int maxToPreAllocate, int maxStepSize = -1)
    {
        var pool = visualsPools[indexAmongMyType];

        var useTimeToCreate = maxStepSize > 0;
        // realtimeSinceStartup is in seconds, hence the multiplication by 1000 below.
        var startTime = useTimeToCreate == false ? 0 : Time.realtimeSinceStartup;


        while (pool.Count < maxToPreAllocate)
        {
            var curVis = sourceDef.CreateInstanceOfVisuals(GPUI_Manager.MachineVisualsForPreWarm);

            var visuals = curVis as MachineVisuals<T, V>;
            if (visuals == null)
                break;

            curVis.gameObject.SetActive(false);

            pool.Push(visuals);

            var currTime = Time.realtimeSinceStartup;

            if (useTimeToCreate && (currTime - startTime)*1000 > maxStepSize)
                break;
        }

    }
    /// <summary>
    /// Calls ClearVisuals on every slot below curCount, from the top down, freed slots included.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllVisuals()
    {
        for (int i = curCount - 1; i >= 0; i--)
        {
            myArray[i].myCommon.ClearVisuals(this, i);
        }
    }
    /// <summary>
    /// Binds a slot to a visuals record and returns the record's index. Fake instances all use
    /// record 0 and keep their current indexForVisuals; real ones pop a free record. When none is
    /// free, the array doubles: with 4 records it grows to 8 and indices 7 down to 4 are pushed, so
    /// 4 is popped first. The record gets a copy of the instance, and both active flags follow
    /// IsValidIndex.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SetupVisualsDataStruct(in int instIndex)
    {
        ref var inst = ref GetIndex(instIndex);

        int visualsIndex = 0;

        if (inst.myCommon.isFake == false)
        {
            if (availableVisualIndices.Count == 0)
            {
                var curCount = visualsList.Length;
                var newCount = 2 * curCount;
                System.Array.Resize(ref visualsList, newCount);

                for (int j = newCount - 1; j >= curCount; j--)
                {
                    availableVisualIndices.Push(j);
                }
            }

            visualsIndex = availableVisualIndices.Pop();
            inst.myCommon.indexForVisuals = visualsIndex;
        }

        visualsList[visualsIndex].backingInstance = this.myArray[instIndex];

        visualsList[visualsIndex].isActive = IsValidIndex(instIndex);
        inst.myCommon.myPersistentState.isActive = IsValidIndex(instIndex);
        return visualsIndex;
    }

    /// <summary>
    /// Attaches a pooled prefab when the type uses prefabs and the persistent state is active. The
    /// prefab is filled with the instance's data, registered as a bot dependent when the record
    /// asks for it, activated for live slots and mapped by uniqueID. Every slot then gets its
    /// hologram scale and erase material, whether or not it has a prefab.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupVisualsInstance(in int instIndex, in int visualsIndex)
    {
        ref var visData = ref visualsList[visualsIndex];

        if (TryGetVisualsPrefab(typeEnum, myArray[instIndex].myCommon.myPersistentState, out MachineVisuals<T, V> prefab))
        {
            if (prefab != null)
            {
                prefab.SetData(myArray[instIndex], sourceDef, visData);

                if (visData.botUpdateState > 0)
                    MachineLists.botDependents[(int)typeEnum].Add(instIndex);

                prefab.gameObject.SetActive(IsValidIndex(instIndex));

                visData.prefabObj = prefab;

                // Dictionary.Add throws on a uniqueID that is already mapped, so a prefab has to
                // leave the mapping through ClearPrefabInstance before it is handed out again.
                visualsIndexMapping.Add(prefab.uniqueID, instIndex);
            }
        }

        
        // Fake instances are drawn at 0.05 of full scale, before the voxel holder scale is
        // applied.
        var scaleToUse = myArray[instIndex].myCommon.isFake ? .05f * Vector3.one : Vector3.one;

        visData.hologramInfo.scaleFactor = scaleToUse * GridManager.voxelHolderScale;

        visData.hologramInfo.erase.Initialize(Pool_Holograms.Instance.machineDissolveMat);
    }


    /// <summary>
    /// Prepares a live slot's visuals. It refreshes the slot's generic ref and fake flag, binds a
    /// visuals record, rebuilds allMyResTypes, optionally resets the instance to defaults and
    /// optionally attaches a prefab. Dead or negative slots do nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupVisuals(in int instIndex, bool addData = true, bool addInstance = true)
    {
        if (instIndex < 0 || IsValidIndex(instIndex) == false)
            return;

        ref var inst = ref GetIndex(instIndex);

        inst.myCommon.myGenericRef = new GenericMachineInstanceRef(typeEnum, instIndex, inst.myCommon.ID);

        // Has to be set before SetupVisualsDataStruct, which gives fake instances record 0 instead
        // of a free one.
        inst.myCommon.isFake = GS.specificInstances != null && GS.specificInstances.Contains(inst.myCommon.myGenericRef);

        int visualsIndex = SetupVisualsDataStruct(instIndex);
        
        allMyResTypes = new List<V>();

        foreach (var machineD in GS.defDict)
        {
            if ((machineD.Value.myDef.myResInfo.allowedResources &
                sourceDef.myDef.myResInfo.canCarryResources) != 0)
            {
                allMyResTypes.Add((V)machineD.Value);
            }
        }

        // addData calls ResetToDefault on the shared instance info with this type and the resource
        // types just gathered.
        if (addData) inst.myCommon.ResetToDefault(typeEnum, allMyResTypes);

        if (addInstance)
            SetupVisualsInstance(instIndex, visualsIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual ITypedStreamedMachineInstance<T, V> GenerateData(int instIndex)
    {
        return new ConcreteStreamedMachine<T, V>(this, instIndex);
    }

    /// <summary>
    /// Runs UpdateGpuiFunction on every live slot with no GPUI manager, zero dt and the given mode,
    /// adding each slot to the layers its state selects.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteGpuiDataForMyMachines(MachineGpuiUpdateType updateMode)
    {
        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            ref var curInst = ref myArray[i];

            ref var cmInfo = ref curInst.myCommon;

            ref var curVisData = ref visualsList[curInst.myCommon.indexForVisuals];

            UpdateGpuiFunction(ref curInst, ref curVisData, null, 0, updateMode);
        }
    }

    /// <summary>
    /// Adds the instance's visuals index to every layer whose bit is set in myGpuiState and makes
    /// sure that layer's batch arrays exist. It then updates map-marker shader data or, for
    /// instances without a prefab, the built and data fields. For example, a state with bits 0 and
    /// 2 set (0b101) joins layers 0 and 2 only.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateGpuiFunction(ref T curInst, ref StreamedMachineData<T, V> visData, GPUI_Manager gpuiMan, float dt, MachineGpuiUpdateType updateMode)
    {
        ref var cmInfo = ref curInst.myCommon;

        for (int j = 0; j < allGpuiForMachineType.Count; j++)
        {
            var curKey = (MachineGpuiUpdateType)(1 << j);
            if ((cmInfo.myGpuiState & curKey) > 0)
            {
                allGpuiForMachineType[j].memberOf.Add(cmInfo.indexForVisuals);
                allGpuiForMachineType[j].count += 1;

                ref var gpuiPositionArrays = ref allGpuiForMachineType[j].positionArrays;
                ref var gpuiRotationArrays = ref allGpuiForMachineType[j].rotationArrays;

                ref var gpuiArraysToUse = ref gpuiPositionArrays;

                // Once the member count reaches the number of batch arrays, each batch below
                // members / maxPerBatchedArray is created if missing. With M entries per batch and
                // 2.5M members, batches 0 and 1 are checked.
                if (allGpuiForMachineType[j].memberOf.Count >= gpuiArraysToUse.Length)
                {
                    for(int k = 0; k < allGpuiForMachineType[j].memberOf.Count / GPUI_Manager.maxPerBatchedArray; k++)
                    {
                        if (gpuiArraysToUse[k] == null)
                        {
                            gpuiArraysToUse[k] = new List<Vector4>();

                            // New batches are filled with placeholders: the scale of
                            // prototypes[k]'s first entry, rounded to whole numbers, with w set to
                            // float.MinValue, and a zero Matrix4x4 for rotation.
                            Vector3 protoScale = allGpuiForMachineType[j].prototypes[k].protoTypes[0].transform.localScale;

                            for (int cp = 0; cp < GPUI_Manager.maxPerBatchedArray; cp++)
                            {
                                gpuiArraysToUse[k].Add(new(Mathf.RoundToInt(protoScale.x), Mathf.RoundToInt(protoScale.y), Mathf.RoundToInt(protoScale.z), float.MinValue));
                                gpuiRotationArrays[k].Add(new Matrix4x4());
                            }
                        }
                    }

                }
            }
        }

        // Map-marker centres go to the shader only for prefab visuals that are not prewarming.
        // Without the map-marker flag, only instances with no prefab get their built and data
        // fields updated.
        if (visData.applyWorldSpaceMapMarkerCenter)
        {
            if (!visData.isPreWarming && visData.prefabObj != null)
                GPUI_Manager.UpdateMapMarkerShaderData(this.visualsList, visData.worldSpaceCenter, cmInfo.indexForVisuals);
        }
        else
        {
            if (visData.prefabObj == null)
            {
                GPUI_Manager.UpdateBuiltAndDataFields(ref visData, ref curInst, cmInfo.isFake,
                    cmInfo.indexForVisuals);
            }
        }
    }

    /// <summary>
    /// Advances each queued erase hologram. Holograms whose frame flags or animation report the end
    /// are removed, and i steps back so the next entry is not skipped. repeatSample skips the
    /// animation step for this frame only.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateHologramAnims(in float dt)
    {
        for (int i = 0; i < eraseHolograms.Count; i++)
        {
            var holo = eraseHolograms[i];
            holo.hologramGpuiState = 0;
            if (holo.UpdateFrameFlags(out var repeatSample) == false)
            {
                eraseHolograms.RemoveAt(i);
                i--;
                continue;
            }

            if (repeatSample)
                continue;

            if (holo.UpdateAnimDataUnified(dt) == false)
            {
                eraseHolograms.RemoveAt(i);
                i--;
                continue;
            }
        }

    }
    /// <summary>
    /// The base list requests no layer, so RunVisualUpdates skips all of them; derived lists
    /// override this.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual MachineGpuiUpdateType DetermineUpdateMode()
    {
        return MachineGpuiUpdateType.None;
    }
    /// <summary>
    /// Hook for derived lists to clear meshes and narrow updateMode before RunVisualUpdates; the
    /// base leaves the mode unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void ClearMeshesAndConstrainUpdateFlags(ref MachineGpuiUpdateType updateMode)
    {

    }
    /// <summary>
    /// Pushes fresh instance data for the layers updateMode selects, limited to layer bits that
    /// overlap OncePerSecond or Everything. For each such layer it clears each prototype's position
    /// array, syncs gpuiState and persistent state into all members' visuals records, runs
    /// UpdateGpuiFunction for each member and hands one array to the manager. First, a clearMode
    /// with any Everything bit shrinks shaderSeedValues to one entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunVisualUpdates(MachineGpuiUpdateType updateMode, MachineGpuiUpdateType clearMode, float dt)
    {
        if ((clearMode & MachineGpuiUpdateType.Everything) > 0)
        {
            DynamicArray<Vector4>.Resize(ref GPUI_Manager.shaderSeedValues, 1);
        }

        var gpuiMan = GPUI_Manager.MainInstance;

        for (int j = 0; j < allGpuiForMachineType.Count; j++)
        {
            var curKey = (MachineGpuiUpdateType)(1 << j);

            if ((updateMode & curKey) == 0)
                continue;

            if ((curKey & MachineGpuiUpdateType.OncePerSecond) == 0 && (curKey & MachineGpuiUpdateType.Everything) == 0)
                continue;

            var datumGpui = allGpuiForMachineType[j];

            var prototypesCount = datumGpui.prototypes.Count;

            List<Vector4> curPositionArray = null;

            for (int k = 0; k < prototypesCount; k++)
            {
                curPositionArray = datumGpui.curPositionArrays[k];
                var rotationArray = datumGpui.rotationArrays[k];

                var positionArray = datumGpui.positionArrays[k];

                // Any exception from Clear is discarded, so a missing array for one prototype does
                // not stop the pass.
                try
                {
                    positionArray.Clear();
                }
                catch
                {

                }

                foreach (var curInstID in datumGpui.memberOf)
                {
                    ref var curVis = ref visualsList[curInstID];
                    ref var curInst = ref curVis.backingInstance;

                    ref var cmInfo = ref curInst.myCommon;

                    // clearMode's bits are forced into the instance state only when updateMode has
                    // every Everything bit.
                    if ((updateMode & MachineGpuiUpdateType.Everything) == MachineGpuiUpdateType.Everything)
                    {
                        cmInfo.myGpuiState |= clearMode;
                    }

                    curVis.gpuiState = cmInfo.myGpuiState;
                    curVis.persistentState = cmInfo.myPersistentState;
                }
            }

            foreach (var curInstID in datumGpui.memberOf)
            {
                ref var curVis = ref visualsList[curInstID];
                ref var curInst = ref curVis.backingInstance;

                ref var cmInfo = ref curInst.myCommon;

                if ((updateMode & MachineGpuiUpdateType.Everything) == MachineGpuiUpdateType.Everything)
                {
                    cmInfo.myGpuiState |= clearMode;
                }

                UpdateGpuiFunction(ref curInst, ref curVis, gpuiMan, dt, updateMode);
            }

            // Only the last prototype's current array is passed, and it is null when the layer has
            // no prototypes.
            gpuiMan.UpdateArrays(curPositionArray, j);
        }
    }
    /// <summary>
    /// Runs only when hasUpdatedVisibility is set, and clears the flag first, so anything that sets
    /// it during the pass (UpdatePlayerPos included) schedules another pass. The order is: pick the
    /// mode, refresh player distance, empty dynamic layer members on OncePerSecond, keep the
    /// unnarrowed mode as clearMode, let derived lists narrow updateMode, update the layers, then
    /// advance erase animations.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateAllVisuals(float dt)
    {
        if (!hasUpdatedVisibility)
            return;

        hasUpdatedVisibility = false;

        var updateMode = DetermineUpdateMode();

        UpdatePlayerPos();

        if ((updateMode & MachineGpuiUpdateType.OncePerSecond) != 0)
        {
            // Both dynamic lists have to exist here. RefreshListRefs creates them;
            // InitResourcesAndMeshes does not.
            dynamicGpuiForMachineType.ForEach(c => c.memberOf.Clear());
            dynamicMapGpuiForMachineType.ForEach(c => c.memberOf.Clear());
        }

        var clearMode = updateMode;

        ClearMeshesAndConstrainUpdateFlags(ref updateMode);

        RunVisualUpdates(updateMode, clearMode, dt);

        UpdateHologramAnims(dt);
    }

    /// <summary>
    /// Reads the power state from the shared powered set for types that can use power; other types
    /// keep isPowered as it is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePowerStatus(ref T curInst)
    {
        if (!canEverUsePower)
            return;

        curInst.myCommon.isPowered = PowerGroup.PowerManager.ContainsMachineRef(curInst.myCommon.myGenericRef);
    }

    /// <summary>
    /// The cast throws InvalidCastException when target is not a MachineInstanceList&lt;T, V&gt;.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyTo(IMachineList target, bool keepVisualsData)
    {
        CopyTo((MachineInstanceList<T, V>)target, keepVisualsData);
    }

    /// <summary>
    /// Initialises newList from this list's definition, copies the live slots and the activity
    /// flags, and leaves every copied slot without a visuals record. Unless keepVisualsData is set,
    /// visuals are then built for the slots in _sortedIndices. Init also subscribes newList to
    /// events, just as it did for this list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void CopyTo(MachineInstanceList<T, V> newList, bool keepVisualsData)
    {
        newList.Init(sourceDef);

        ref var machineInstanceSet = ref newList.myArray;

        Array.Resize(ref machineInstanceSet, myArray.Length);

        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            machineInstanceSet[i] = myArray[i];

            // -1 tells GetMachineVisuals, ClearPrefabInstance and RemoveVisuals that the slot has
            // no visuals record.
            machineInstanceSet[i].myCommon.indexForVisuals = -1;
        }

        // IsActive is copied in full, so slot liveness in newList matches this list.
        newList.IsActive = new NativeList<bool>(IsActive.Length, Allocator.Persistent);
        newList.IsActive.ResizeUninitialized(IsActive.Length);

        if (IsActive.Length > 0)
            NativeArray<bool>.Copy(IsActive.AsArray(), 0, newList.IsActive.AsArray(), 0, IsActive.Length);

        if (keepVisualsData == false)
            newList.SyncVisualsToSortedIndices(_sortedIndices);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetChangesInActiveList(ref List<MachineInstanceRef<T>> active)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T> Add(ref T newObj)
    {
        return Add(ref newObj, GenericMachinePlopper.GetNextIDForInstance());
    }

    /// <summary>
    /// Stores a copy of newObj with the given ID in a free slot, sets up its visuals and returns a
    /// ref to the stored slot. A freed slot is reused first; otherwise the slot at curCount is
    /// taken and curCount rises. When the array is full, it returns default without taking a slot.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual MachineInstanceRef<T> Add(ref T newObj, uint newID)
    {
        newObj.myCommon.ID = newID;
        newObj.myCommon.isFake = false;

        var idx = 0;
        N_STATE myState = N_STATE.ACTIVE;

        if (unusedIndices.Count > 0)
        {
            // HashSet order is unspecified, so which freed slot gets reused is arbitrary.
            idx = unusedIndices.FirstOrDefault();
            unusedIndices.Remove(idx);

            myArray[idx] = newObj;
            IsActive[idx] = true;

            myState = N_STATE.EMPTY_REUSED;
        }
        else
        {
            if (curCount >= myArray.Length)
                return default;
            if(curCount < myArray.Length)
                myArray[curCount] = newObj;
            idx = curCount;
            // IsActive may be no longer than curCount. For example, at index 5 with
            // IsActive.Length 5, the flag is appended rather than set.
            if (idx < IsActive.Length)
                IsActive[idx] = true;
            else
                IsActive.Add(true);
            curCount++;

            MarkHologramChange(newObj.myCommon.myGenericRef);

            myState = N_STATE.ACTIVE;
        }

        // Has to follow the IsActive write, because SetupVisuals skips slots that are not live.
        SetupVisuals(idx);

        ref var visItem = ref visualsList[myArray[idx].myCommon.indexForVisuals];

        switch (myState)
        {
            case N_STATE.EMPTY_REUSED:
                // For reused slots only, the visuals record's persistent state has its isActive
                // bit cleared.
                visItem.persistentState &= ~MachineInstancePersistentState.isActive;
                break;
            default:
                break;
        }

        MarkCountChange();

        return new MachineInstanceRef<T>(ref myArray[idx]);
    }

    /// <summary>
    /// Frees a slot. Visuals are removed first, while indexForVisuals still points at the record.
    /// Resources are dropped only when there is no erase animation, and only for real,
    /// non-blueprint machines. Then the port timer is pushed to the refresh limit, the slot returns
    /// to unusedIndices and goes inactive, and the map, collider and count state are marked stale.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Destroy(int index, uint instance, bool showEraseAnimation = true)
    {
        ref var inst = ref myArray[index];
        ref var cmpInfo = ref inst.myCommon;

        RemoveVisuals(index, showEraseAnimation);

        if (!showEraseAnimation && cmpInfo.isFake == false)
        {
            if (cmpInfo.isBlueprint == false)
                inst.DropResources();
        }

        // At this limit, the slot no longer counts as a recent port change in NeedsToUpdatePorts.
        cmpInfo.timeSinceLastPortTypeChange = GameLimits.PortTypeRefreshTime;

        unusedIndices.Add(index);
        IsActive[index] = false;

        MachineManager.instance.MarkMapProximityListForRebuild(typeEnum);

        cmpInfo.isFalse = true;

        MarkCountChange(true);



        MarkCollisionForRebuild(index);
    }
    /// <summary>
    /// Returns a ref to any slot, live or freed; the array's own bounds check is the only check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetIndex(int index)
    {
        return ref myArray[index];
    }

    /// <summary>
    /// True only for a live, valid instance whose visuals record holds a prefab that carries an
    /// IStreamedMachineInstance component.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedInstance(int index, out IStreamedMachineInstance outlineable)
    {
        outlineable = null;

        if (GetVerifiedTyped(index, out var inst) == false)
            return false;

        var prefabObj = visualsList[myArray[index].myCommon.indexForVisuals].prefabObj;
        return prefabObj != null && prefabObj.TryGetComponent(out outlineable);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuilderInfo(int index)
    {
        return GetIndex(index).myCommon.myBuilderInfo;
    }

    /// <summary>
    /// Live means in range of IsActive and flagged there. For example, with IsActive.Length 5,
    /// index 7 is rejected by the length check before any element is read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValidIndex(in int index)
    {
        return index >= 0 && index < IsActive.Length && IsActive[index] == true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyIndex(int index, uint instanceId)
    {
        // Checks the index against curCount, the instance's own validity and its instance id.
        return index < curCount && myArray[index].myCommon.ValidInstance() && myArray[index].myCommon.instanceId == instanceId;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo(int index)
    {
        return ref myArray[index].myCommon;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo(int index)
    {
        return ref myArray[index].myCommon.myGrid;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo(int index)
    {
        return ref myArray[index].myCommon.myPowerInfo;
    }

    /// <summary>
    /// inventoryNum is checked only by the array's own bounds check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory(int index, int inventoryNum)
    {
        return ref myArray[index].myCommon.resHolders[inventoryNum];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory[] GetInventoriesList(int index)
    {
        return ref myArray[index].myCommon.resHolders;
    }

    /// <summary>
    /// Refreshes a slot's inventory-driven mesh bits. Records with demolish colours get a fresh
    /// colour array and, for ruined versions, have their ruined parts shown or hidden. Otherwise,
    /// the Inventory0 and Inventory1 bits follow the definition, the verifier status and the tick
    /// counter, with a flipped bit forcing a refresh of the matching hologram. The structure mesh
    /// bits follow the expansion state and the resource count.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState(int index)
    {
        ref var visData = ref visualsList[myArray[index].myCommon.indexForVisuals];
        ref var inst = ref myArray[index];
        ref var IstateInfo = ref inst.myCommon;


        if (visData.demolishColors.Length>0)
        {
            visData.demolishColors = new Vector3[100];

            if (inst.myCommon.isRuinedVersion)
            {
                var shouldBeVisible = inst.myCommon.HasRuinedParts();

                GPUI_Manager.UpdateDemolishMeshStatusForAllGpui(ref visData,
                    GPUI_Manager.RUINED_PART_START_INDEX, RUINED_PART_END_INDEX, shouldBeVisible);
            }
        }
        else
        {
            // For example, inventory 0 with myResIndex 3 holding 5 items plus inventory 1 with
            // myResIndex -1 holding 2 items gives 5.
            ref var resources = ref GetInventoriesList(index);

            // Counts resources only in inventories that hold a resource type (myResIndex > -1).
            var minimumCountOfGpui = ((resources.Length > 0 && resources[0].myResIndex > -1) ? resources[0].curResCount : 0) +
                                     ((resources.Length > 1 && resources[1].myResIndex > -1)
                                         ? resources[1].curResCount
                                         : 0);
            if (resources.Length > 0)
            {
                // Inventory0 is on only when the definition shows resource 0, the verifier reports
                // the first inventory and the tick counter is 0. Inventory1 below needs the second
                // inventory and a counter of 1.
                var state0 = (visData.gpuiState & MachineGpuiUpdateType.Inventory0);
                if ((sourceDef.myDef.myVisInfo.showsResource0Type &&
                    (inst.myCommon.verifier.invStatus & ResourceVerifier.InventoryStatus.First) !=
                     ResourceVerifier.InventoryStatus.None && visData.hologramInfo.tickCounterToShowSpecialResources == 0))
                {
                    visData.gpuiState |= MachineGpuiUpdateType.Inventory0;
                }

                else
                {
                    visData.gpuiState &= ~MachineGpuiUpdateType.Inventory0;
                }

                if (state0 != (visData.gpuiState & MachineGpuiUpdateType.Inventory0))
                    visData.hologramInfo.holo[0].forceRefresh = true;
            }

            if (resources.Length > 1)
            {
                var state1 = (visData.gpuiState & MachineGpuiUpdateType.Inventory1);
                if ((sourceDef.myDef.myVisInfo.showsResource1Type &&
                    (inst.myCommon.verifier.invStatus & ResourceVerifier.InventoryStatus.Second) !=
                     ResourceVerifier.InventoryStatus.None && visData.hologramInfo.tickCounterToShowSpecialResources == 1))
                {
                    visData.gpuiState |= MachineGpuiUpdateType.Inventory1;
                }
                else
                {
                    visData.gpuiState &= ~MachineGpuiUpdateType.Inventory1;
                }
                if (state1 != (visData.gpuiState & MachineGpuiUpdateType.Inventory1))
                    visData.hologramInfo.holo[1].forceRefresh = true;
            }

            var isHologram = GS.IsHologram(typeEnum,index);
            var isPreview = GS.IsPrevious(typeEnum, index);

            var mainHolo = (visData.hologramInfo.tickCounterToShowSpecialResources == 0) ? visData.hologramInfo.holo[0] : visData.hologramInfo.holo[1];

            // When the machine has an expansion whose State is non-zero, the structure meshes move
            // to the expansion range and the Expansion bit is set. Ruined versions use the ruined
            // variant of either range.
            if (myArray[index].upgrade.hasExpansion == true && myArray[index].upgrade.State != 0)
            {
                visData.structureMainMeshIndex = inst.myCommon.isRuinedVersion ? RUINED_EXPANSION_START_INDEX : EXPANSION_START_INDEX;
                visData.gpuiState |= MachineGpuiUpdateType.Expansion;
            }
            else
            {
                visData.gpuiState &= ~MachineGpuiUpdateType.Expansion;
                visData.structureMainMeshIndex = inst.myCommon.isRuinedVersion ? RUINED_MAIN_START_INDEX : MAIN_START_INDEX;
            }

            var exp = visData.structureMainMeshIndex;

            // Slots at or above curCount return here with their mesh index set but their mesh bits
            // untouched.
            if (curCount <= index) return;

            // Sets or clears MAX_DEMOLISH_MESHES_PER_PART consecutive bits starting at
            // structureMainMeshIndex, using a 64-bit shift. For example, starting at index 10 with
            // 4 meshes, bits 10 to 13 are all set when any resource is counted and all cleared
            // otherwise.
            for (int j = 0; j < GPUI_Manager.MAX_DEMOLISH_MESHES_PER_PART; j++)
            {
                var curKey = (MachineGpuiUpdateType)(1L << (exp + j));
                if (minimumCountOfGpui > 0)
                {
                    visData.gpuiState |= curKey;
                }
                else
                {
                    visData.gpuiState &= ~curKey;
                }
            }
        }


    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int index, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return GetIndex(index).myCommon.ValidateAddResource(resId, inventoryIndex, out slotNum, validationType);
    }

    /// <summary>
    /// Reinterprets the slot as U without any type check, so U has to match T's layout.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref U GetTyped<U>(int index) where U : struct, IMachineInstance<U>
    {
        return ref Unsafe.As<T, U>(ref myArray[index]);
    }

    /// <summary>
    /// T is a struct, so returning it as an interface boxes a copy, and changes made through that
    /// copy do not reach myArray.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped(int index)
    {
        return myArray[index];
    }

    /// <summary>
    /// Orders two slots by machine ID, so it can serve as a comparison when sorting slot indices.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SortById(int index1, int index2)
    {
        return GetIndex(index1).myCommon.ID.CompareTo(GetIndex(index2).myCommon.ID);
    }

    /// <summary>
    /// Visits live slots below curCount in ascending slot order, passing each by ref so the
    /// callback can change it in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActive(MyFunction func)
    {
        for (int i = 0; i < curCount; i++)
        {
            if (IsValidIndex(i))
                func(ref myArray[i]);
        }
    }
    /// <summary>
    /// Stops after the callback that sets earlyOut; the slot that set it has already been
    /// processed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActive(MyEarlyOutFunction func)
    {
        for (int i = 0; i < curCount; i++)
        {
            if (IsValidIndex(i))
            {
                func(ref myArray[i], out var earlyOut);
                if (earlyOut)
                    break;
            }
        }
    }
    /// <summary>
    /// Follows the order of _sortedIndices and skips entries that are not live.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActiveInOrder(MyFunction func)
    {
        for (int i = 0; i < _sortedIndices.Count; i++)
        {
            if (IsValidIndex(_sortedIndices[i]))
                func(ref myArray[_sortedIndices[i]]);
        }
    }

    /// <summary>
    /// Live slots minus prebuilt ones. For example, curCount 10 with 2 freed slots and 3 prebuilt
    /// gives 5.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount()
    {
        return curCount - unusedIndices.Count - preBuiltCount;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentArrayCount()
    {
        return curCount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncrementPreBuiltCount()
    {
        preBuiltCount++;
    }
    /// <summary>
    /// Types that cannot use power answer true; other types answer true as soon as one live slot is
    /// powered.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAnyPowered()
    {
        if (!canEverUsePower)
            return true;

        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            ref var curInst = ref myArray[i];
            if (curInst.myCommon.isPowered == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts live, non-fake slots whose builder type matches info.allowedObjectTypes, or all of
    /// them when that is All; the condition reads as "All, or an equal builder type".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount(BuilderInfo info)
    {
        int playerPlayedCount = 0;
        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            ref var curInst = ref myArray[i];

            if ((((info.allowedObjectTypes != BuilderInfo.SnapObjectType.All) &&
                  (curInst.myCommon.myBuilderType != info.allowedObjectTypes)) == false) && curInst.myCommon.isFake == false)
                playerPlayedCount++;
        }

        return playerPlayedCount;
    }

    /// <summary>
    /// The same count, with an early exit once amount is reached. With no live slot, the answer is
    /// false even for an amount of 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAmountGreaterThanOrEqualTo(BuilderInfo info, int amount)
    {
        int playerPlayedCount = 0;
        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            ref var curInst = ref myArray[i];

            if ((((info.allowedObjectTypes != BuilderInfo.SnapObjectType.All) &&
                  (curInst.myCommon.myBuilderType != info.allowedObjectTypes)) == false) && curInst.myCommon.isFake == false)
                playerPlayedCount++;

            if (playerPlayedCount >= amount)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sums occupiedArea over matching live, non-fake slots and stops once voxelArea is reached.
    /// With no live slot, it returns false even for an area of 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType allowedObjectTypes, int voxelArea)
    {
        int playerPlayedArea = 0;
        for (int i = 0; i < myArray.Length; i++)
        {
            if (IsValidIndex(i) == false)
                continue;

            ref var curInst = ref myArray[i];

            if ((((allowedObjectTypes != BuilderInfo.SnapObjectType.All) &&
                  (curInst.myCommon.myBuilderType != allowedObjectTypes)) == false) && curInst.myCommon.isFake == false)
                playerPlayedArea += curInst.myCommon.myGrid.occupiedArea;

            if (playerPlayedArea >= voxelArea)
                return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentMachinesPlayingAudioCount()
    {
        return curMachinesPlayingAudio;
    }

    /// <summary>
    /// These explicit IMachineList members forward to the public methods, so both call paths behave
    /// the same.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IMachineList.IsValidIndex(in int index)
    {
        return IsValidIndex(index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw)
    {
        MarkRotation(instRef, newYaw);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkCollisionForRebuild(in int itemIndex)
    {
        MarkCollisionForRebuild(itemIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkHologramChange(in GenericMachineInstanceRef machineRef)
    {
        MarkHologramChange(machineRef);
    }

    /// <summary>
    /// Slot capacity, which is 0 before Init allocates myArray; ResyncVisualsLists sizes the
    /// visuals structures by it.
    /// </summary>
    public int NumAllocated => myArray == null ? 0 : myArray.Length;

    /// <summary>
    /// The machine lists changed: the map, collider and occlusion index lists are rebuilt.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateListRefs()
    {
        mapIndicesRebuilt = false;
        colIndicesRebuilt = false;
        occlusionIndicesRebuilt = false;
        hasUpdatedVisibility = true;
    }

    /// <summary>
    /// Resets the derived per-frame state (map indices, rotation flag); the instances stay.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PartialDataReset()
    {
        indicesOnMap.Clear();
        mapIndicesRebuilt = false;
        needsToRebuildMapMarkers = true;
        hasRotated = false;
        hasUpdatedVisibility = true;
    }

    /// <summary>
    /// Builds the shared list of machine types that have a list and so may show on the map.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckMachineListForRebuildOnMap(IMachineList[] typedMachineList)
    {
        // A new list is made on each call. A null input leaves it empty, null entries are skipped,
        // and each typeIndex is added once, in first-seen order.
        sharedMapMachineTypes = new List<int>();
        if (typedMachineList == null)
            return;
        foreach (var list in typedMachineList)
        {
            var def = list?.GetSourceDef();
            if (def != null && !sharedMapMachineTypes.Contains((int)def.typeIndex))
                sharedMapMachineTypes.Add((int)def.typeIndex);
        }
    }

    /// <summary>
    /// Takes a prefab visual from the type's pool, making one when the pool is empty. Types drawn
    /// with GPU instancing, and inactive instances, get none.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetVisualsPrefab(MachineTypeEnum type, MachineInstancePersistentState state, out MachineVisuals<T, V> prefab)
    {
        prefab = null;
        if (!usesPrefabInstances || (state & MachineInstancePersistentState.isActive) == 0)
            return false;

        ref var pool = ref visualsPools[(int)type];
        // ??= on the array element creates the pool in place the first time this type is asked
        // for.
        pool ??= new Stack<MachineVisuals<T, V>>();
        if (pool.Count == 0)
            PrepoolVisuals((int)type, 1);
        // PrepoolVisuals can still produce nothing when the definition's visuals are not a
        // MachineVisuals<T, V>.
        if (pool.Count == 0)
            return false;

        prefab = pool.Pop();
        // ClearPrefabInstance later returns the prefab to the pool named by this typeEnum.
        prefab.typeEnum = type;
        return true;
    }

    /// <summary>
    /// Half-open overlap test on all three axes, so boxes that only share a face do not count. For
    /// example, x from 0 to 2 against a zone from 2 to 5 fails, since 2 &lt; 2 is false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsInZone(T inst, BoundsInt zone)
    {
        var bounds = GridSpreadHelpers.CalculateCurrentCellBoundsInt(typeEnum, ref inst.myCommon);
        Vector3Int aMin = bounds.position, aMax = bounds.position + bounds.size;
        Vector3Int bMin = zone.position, bMax = zone.position + zone.size;
        return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
    }

    /// <summary>
    /// Copies out a live slot whose instance also reports itself valid; otherwise it returns
    /// default and false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetVerifiedTyped(int index, out T inst)
    {
        if (IsValidIndex(index) && myArray[index].myCommon.ValidInstance())
        {
            inst = myArray[index];
            return true;
        }
        inst = default;
        return false;
    }

    /// <summary>
    /// The power network as seen by this list's type: the refs of the powered machines, and the
    /// events raised on a machine of type T gaining or losing power.
    /// </summary>
    public static class PowerGroup
    {
        public static class PowerManager
        {
            public delegate void PowerEvent(ref T inst);

            public static event PowerEvent OnPowerChanged;
            public static event PowerEvent OnPowerLost;

            /// <summary>
            /// Static fields of a type nested in a generic class exist once per T and V pair, so
            /// each machine type has its own powered set.
            /// </summary>
            public static HashSet<GenericMachineInstanceRef> poweredMachines = new HashSet<GenericMachineInstanceRef>();

            public static bool ContainsMachineRef(GenericMachineInstanceRef machineRef)
            {
                return poweredMachines.Contains(machineRef);
            }

            /// <summary>
            /// The network gives the machine power or takes it away; listeners hear of a change.
            /// </summary>
            public static void SetPowered(ref T inst, bool powered)
            {
                var machineRef = inst.myCommon.myGenericRef;
                // HashSet Add and Remove report whether the set changed, so events fire only on a
                // real transition; powering an already powered machine raises nothing.
                if (powered && poweredMachines.Add(machineRef))
                    OnPowerChanged?.Invoke(ref inst);
                else if (!powered && poweredMachines.Remove(machineRef))
                    OnPowerLost?.Invoke(ref inst);
            }
        }
    }

    /// <summary>
    /// Selects which stored index list the range-list methods read and replace.
    /// </summary>
    public enum LookupType
    {
        MapLookup = 0,
        ColLookup = 1,
        VisLookup = 2,
    }

    /// <summary>
    /// Callback shapes for the RunFunctionOnAllActive overloads; the early-out form can stop the
    /// walk.
    /// </summary>
    public delegate void MyEarlyOutFunction(ref T val, out bool earlyOut);
    public delegate void MyFunction(ref T val);
}


/// <summary>
/// Burst job that collects the slot indices of active entries whose chunk is visible. It walks
/// slots from TotalCount - 1 down to 0, so CurrentlyVisibleIndices receives them in descending
/// order. TotalCount must not exceed the lengths of IsActive and InstancesBounds.
/// </summary>
[BurstCompile]
public struct CalculateVisibilityJob : IJob
{
    [ReadOnly] public NativeArray<bool> IsActive;
    [ReadOnly] public NativeArray<bool> IsChunkVisible;

    [ReadOnly] public NativeArray<InstanceAABB> InstancesBounds;

    public NativeList<int> CurrentlyVisibleIndices;

    public int TotalCount;
    public int VoxelXNum;
    public int VoxelZNum;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        for (int index = TotalCount - 1; index >= 0; index--)
        {
            if (IsActive[index])
                CheckIndex(index);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckIndex(int index)
    {
        if (AreBoundsVisible(index))
        {
            CurrentlyVisibleIndices.Add(index);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AreBoundsVisible(int index)
    {
        var curInstanceBounds = InstancesBounds[index];
        // AreaIndex is split into row and column by VoxelXNum, and the row is rescaled by
        // VoxelZNum. For example, with VoxelXNum 4, VoxelZNum 5 and AreaIndex 9, the chunk is 2 *
        // 5 + 1 = 11.
        var chunkIndex = (curInstanceBounds.AreaIndex / VoxelXNum) * VoxelZNum + (curInstanceBounds.AreaIndex % VoxelXNum);

        // Slots 0 and 1 count as visible regardless of their chunk, and the chunk table is not
        // read for them.
        return (index < 2 || IsChunkVisible[chunkIndex]);
    }
}

/// <summary>
/// Burst job that splits two index lists into added and removed entries; the comment inside Execute
/// describes the merge.
/// </summary>
[BurstCompile]
public struct FindDifferencesToPreviousIndicesJob : IJob
{
    [ReadOnly] public NativeArray<bool> IsActive;

    public NativeList<int> PreviouslyVisibleIndices;
    public NativeList<int> CurrentlyVisibleIndices;
    public NativeList<int> AddedIndices;
    public NativeList<int> RemovedIndices;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        // Next we look to find the differences between the lists. We mark anything previously active
        // but not in the current list as removed. Anything not in the previous list but in the current list is marked as added.
        // Since the lists are in a sorted order, we can go through one by one to make the comparison, in an O(n) fashion.
        var skipListsCheck = false;

        // An empty previous list makes every current index an addition, and an empty current list
        // makes every still-active previous index a removal. When both lists are empty, nothing is
        // produced.
        if (PreviouslyVisibleIndices.Length == 0)
        {
            skipListsCheck = true;

            for (var index = 0; index < CurrentlyVisibleIndices.Length; index++)
            {
                AddedIndices.Add(CurrentlyVisibleIndices[index]);
            }
        }

        if (CurrentlyVisibleIndices.Length == 0)
        {
            skipListsCheck = true;

            for (var index = 0; index < PreviouslyVisibleIndices.Length; index++)
            {
                if (IsActive[PreviouslyVisibleIndices[index]] == false)
                    continue;

                RemovedIndices.Add(PreviouslyVisibleIndices[index]);
            }
        }

        if (skipListsCheck == false)
        {
            // The merge walks from the ends and takes the larger index first. With previous [1, 4,
            // 6] and current [1, 5, 6]: 6 matches; 5 beats 4, so 5 is added; 4 beats 1, so 4 is
            // removed; 1 matches. IsActive is not consulted on this path.
            int currentPreviousIndex = PreviouslyVisibleIndices.Length - 1;
            int currentIndex = CurrentlyVisibleIndices.Length - 1;
            while (currentIndex >= 0 && currentPreviousIndex >= 0)
            {
                var currentMachineIndex = CurrentlyVisibleIndices[currentIndex];
                var currentPreviousMachineIndex = PreviouslyVisibleIndices[currentPreviousIndex];

                if (currentPreviousMachineIndex > currentMachineIndex)
                {
                    RemovedIndices.Add(currentPreviousMachineIndex);
                    currentPreviousIndex--;
                }
                else if (currentMachineIndex > currentPreviousMachineIndex)
                {
                    AddedIndices.Add(currentMachineIndex);
                    currentIndex--;
                }
                else
                {
                    currentPreviousIndex--;
                    currentIndex--;
                }
            }

            // Whatever one list has left once the other is exhausted is all removed or all added.
            for (; currentPreviousIndex >= 0; currentPreviousIndex--)
                RemovedIndices.Add(PreviouslyVisibleIndices[currentPreviousIndex]);

            for (; currentIndex >= 0; currentIndex--)
                AddedIndices.Add(CurrentlyVisibleIndices[currentIndex]);
        }
    }
}
