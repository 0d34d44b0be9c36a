/*
 * Tracks what the player does and uses it to move quests from unstarted to active to completed,
 * and steers a UI highlight toward what the highlighted quest still needs. Gameplay code reports
 * events through the On… methods into sets, counters and per-frame lists, and quest conditions
 * read them back through the Has…, Amount… and Get… queries. Each LateUpdate runs
 * GetPerFrameValues, then EvaluateQuests, then ResetPerFrameValues, then UpdateUIHighlight, so a
 * per-frame record is seen by one evaluation and is then cleared. LateStart must load quest data
 * and build the dependency map before evaluation begins. LoadQuestState and SaveQuestState move
 * the quest sets, counters, timestamps and dialogue history to and from a save.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using RecipeData = SchematicsRecipeData;
public class PlayerQuestSystem : MonoBehaviour
{
    /// <summary>
    /// Resolved with FindObjectOfType on every access rather than cached, so it returns whichever
    /// instance the search finds, or null when none is loaded.
    /// </summary>
    public static PlayerQuestSystem instance
    {
        get { return FindObjectOfType<PlayerQuestSystem>(); }
    }
    [SerializeField] public TutorialDefines _tutorialDefines;
    public TutorialDefines tutorialDefines { get { return _tutorialDefines; } }

    // All quests that have not been started
    public HashSet<int> unstartedQuestData;

    // All the quests that are being displayed to the player and are already active. Keeping the id and data is convenient
    public HashSet<int> activeQuestIds;

    // All the quests that have been completed
    public HashSet<int> completedQuestIds;

    // Reference for all possible quests via their id
    public Dictionary<int, QuestData> _questsToIds;

    // The list of quests that will persist in the UI
    public List<QuestData> _shownQuests;

    // Keep track of what achievement milestones the player has already been notified about
    public Dictionary<string, int> lastAchievementProgressNotified;
    /// <summary>
    /// Both wake lists are replaced with new empty lists whenever ValidateQuests runs with
    /// clearWakeLists true, which happens twice during each LoadQuestState.
    /// </summary>
    public List<ProgressionCondition> wakeOnQuestsChanged;
    public List<ProgressionCondition> wakeOnMachineBuilt;

    /// <summary>
    /// Returns the same list object as _shownQuests, so anything added or removed through it
    /// changes which quests EvaluateQuests checks for completion and which index _highlightedQuest
    /// points at.
    /// </summary>
    public List<QuestData> shownQuests
    {
        get { return _shownQuests; }
    }

    // How often, in frames, we want to check what's going on in the game to determine if quests need to be updated
    public const int questCheckIntervalInFrames = 1;

    // We need to keep track of which frame we're on
    public int questCheckCounter;

    // List of quests that meet their requirements, but are not yet being displayed
    public List<QuestData> readyToStart;

    // List of quests that meet their requirements
    public List<QuestData> completed;

    // Used by TriggerZones to see if we're in range of a particular interaction
    public HashSet<string> enteredTriggerZoneTags;
    /// <summary>
    /// Grows for the whole session: OnExitTriggerZone adds tags and only LateStart replaces the
    /// set. enteredTriggerZoneTags, by contrast, loses a tag again on exit.
    /// </summary>
    public HashSet<string> exitedTriggerZoneTags;
    /// <summary>
    /// Several zones can share one tag. The trigger box checks further down require every zone
    /// under the tag that has a BoxCollider to agree.
    /// </summary>
    public Dictionary<string, List<TriggerZone>> triggerZonesWithTags;

    // Used by QuestMarkers to keep track of which ones were activated
    public HashSet<string> questMarkers;
    /// <summary>
    /// Twin of questMarkers that ResetPerFrameValues empties after each evaluation, so
    /// HasQuestMarkerBeenTriggeredThisFrame only sees markers reported since the last reset, while
    /// questMarkers keeps them all.
    /// </summary>
    public HashSet<string> questMarkersThisFrame;

    // Input
    public bool hasLookedAround;
    /// <summary>
    /// Like hasLookedAround, these input flags are set by their matching On… calls and are cleared
    /// only in LateStart, so once true they stay true for the rest of the session.
    /// </summary>
    public bool hasWalked;
    public bool hasSprinted;
    public bool hasJumped;
    public bool hasTriggeredAlternateDialogue;
    public bool hasNavigatedToolbarHorizontal;
    public bool hasNavigatedToolbarVertical;
    public bool hasInteractedWithResearchPedestal;

    // Machines
    public HashSet<BuilderInfo> inspectedMachineInfos;
    public HashSet<EquippableResourceInfo> usedTools;
    public HashSet<BuilderInfo> builtMachines;
    /// <summary>
    /// Parallel to machinesBuiltThisFramePositions: entry i here and position i there describe the
    /// same build. OnBuildMachine appends to both and ResetPerFrameValues clears both, and
    /// GetPerFrameValues indexes one by the other's index.
    /// </summary>
    public List<(BuilderInfo, int)> machinesBuiltThisFrame;
    public List<Vector3Int> machinesBuiltThisFramePositions;
    public HashSet<BuilderInfo> machinesErasedThisFrame;
    /// <summary>
    /// Keyed by BuilderInfo.id. PopulateLifetimeMachines seeds every known builder with 0,
    /// OnBuildMachine adds one per build and LoadQuestState replaces the whole dictionary with the
    /// saved one.
    /// </summary>
    public Dictionary<int, int> lifetimeMachinesBuilt;
    public bool suppressQuestChecks;
    /// <summary>
    /// While true, UpdatePowerNetworksLowPowerTracking returns at once and leaves every low-power
    /// timer as it is.
    /// </summary>
    public bool isEditingPowerNetworks;

    // Pickaxe
    public HashSet<int> pickaxeMinedMaterialsThisFrame;
    /// <summary>
    /// These per-frame sets hold VoxelMaterial.uniqueId values, not material objects, and
    /// ResetPerFrameValues empties all of them after each evaluation.
    /// </summary>
    public HashSet<int> pickaxeFailedToMineMaterialsThisFrame;
    public HashSet<int> failedToDrillMaterialThisFrame;
    public HashSet<int> moleFailedToMineMaterialThisFrame;
    public HashSet<int> chargeFailedToMineMaterialThisFrame;
    /// <summary>
    /// Per-frame flag: raised by OnNeedsMoreCores and lowered again in ResetPerFrameValues.
    /// </summary>
    public bool needsMoreCores;
    /// <summary>
    /// Persistent flag. It also gates OnMineOreWithPickaxe so that the dynamic hint is updated only
    /// on the first pickaxe mining of the session.
    /// </summary>
    public bool hasMinedOreWithPickaxe;


    // UI Menus for the Toolbar
    public bool[] hasOpenedMenu;

    // Quest Timestamps
    public Dictionary<int, int> questStartTimestamps;
    /// <summary>
    /// Both timestamp maps are keyed by quest id and store Time.time truncated to whole seconds,
    /// e.g. a quest started at 125.8 seconds is stored as 125.
    /// </summary>
    public Dictionary<int, int> questFinishTimestamps;

    // Gathering resources
    public HashSet<ResourceInfo> equippedItems;
    /// <summary>
    /// Per-frame: filled by OnPickupResource and emptied by ResetPerFrameValues.
    /// </summary>
    public HashSet<ResourceInfo> resourcesPickedUpThisFrame;
    /// <summary>
    /// One record per OnDrillSuccess call, though records that compare equal are stored only once
    /// by the set. HasDrillSuccess tests single records against a target, while AmountDrilled sums
    /// them all.
    /// </summary>
    public HashSet<DrillStats> drillSuccesses;
    public Dictionary<int, int> veinsDepletedPerResource; // Resource Int Unique Id -> Total depleted
    /// <summary>
    /// Shared by assembler and smelter reports, so the assembler queries and the smelter queries
    /// both see every record of either kind.
    /// </summary>
    public HashSet<AssemblerStats> assemblerCrafted;
    public HashSet<ResourceAmountPair> threshedPlants;
    public HashSet<ResourceAmountPair> grownPlants;
    /// <summary>
    /// Per-frame lists of inserters reported by OnInserterActivity; the HasInserter… queries scan
    /// them and ResetPerFrameValues clears them.
    /// </summary>
    public List<InserterInstance> insertersThatGaveResourcesThisFrame;
    public List<InserterInstance> insertersThatTookResourcesThisFrame;
    /// <summary>
    /// Holds resource unique ids and, for inserters with TYPES logic, masks of the form 1 &lt;&lt;
    /// type. Both kinds live in the same list and are cleared each frame.
    /// </summary>
    public List<int> filterInsertersSetThisFrame;
    public List<int> plantsGrowingThisFrame;
    /// <summary>
    /// Per machine type, the resource and amount pairs written by IncrementResourceDepositedCount
    /// and OnInserterActivity. It is not cleared per frame, only when LateStart replaces it.
    /// </summary>
    public Dictionary<MachineTypeEnum, HashSet<ResourceAmountPair>> resourceDepositedCount;
    /// <summary>
    /// Resource unique id to the running total of amounts reported through OnCraftResource.
    /// </summary>
    public Dictionary<int, int> craftedCount;
    /// <summary>
    /// Resource unique id to the number of IncrementInitiatedResourceCrafting calls for it.
    /// </summary>
    public Dictionary<int, int> craftingInitiatedCount;
    /// <summary>
    /// Resource unique id to the number of OnCraftResourceFromRaw calls for it.
    /// </summary>
    public Dictionary<int, int> craftedFromRawCount;
    /// <summary>
    /// Recipe id to the total amount credited to it by OnCraftResource, which credits whatever
    /// recipe ProductionUI reports as current at the time.
    /// </summary>
    public Dictionary<int, int> craftedFromRecipes;

    /// <summary>
    /// Tag to a queue of interactions. RegisterQuestTriggeredInteraction appends to it and
    /// TriggerQuestDrivenInteraction consumes it oldest first.
    /// </summary>
    public Dictionary<string, List<Interaction>> questTriggeredInteractions;

    /// <summary>
    /// Recomputed by GetPerFrameValues from machinesBuiltThisFrame before each evaluation.
    /// </summary>
    public bool machineBuiltThisFrame;
    /// <summary>
    /// Newest build position per machine type for the current frame. GetPerFrameValues fills it and
    /// ResetPerFrameValues clears it, so it only holds data during that frame's EvaluateQuests.
    /// </summary>
    public Dictionary<MachineTypeEnum, Vector3Int> lastBuiltMachines;

    /// <summary>
    /// Maps a quest to the conditions in other quests that wait on its status. It stays null until
    /// LateStart builds it, and LateUpdate uses that null as its not-ready test.
    /// </summary>
    public Dictionary<QuestData, List<QuestProgressionCondition>> questProgressionDependencies;

    /// <summary>
    /// Narrative entry ids. SaveQuestState writes each one as the x component of a
    /// SerializableVector3Int, and HandleMissingLogEntriesFromOldSaveData reads it back the same
    /// way.
    /// </summary>
    public HashSet<int> dialogueEntriesPlayed;

    /// <summary>
    /// Unlock ids reported this frame through OnUnlockTechThisFrame, cleared with the other
    /// per-frame values.
    /// </summary>
    public HashSet<int> unlocksActivatedThisFrame;

    public bool HasRotatedBelt { get; set; }
    public bool HasUsedVerticalBelt { get; set; }

    public float skyhookDistanceTravelled { get { return _skyhookDistanceTravelled; } }
    /// <summary>
    /// Accumulates OnSkyHookDistanceTravelled amounts between resets and is set back to 0 by
    /// ResetPerFrameValues.
    /// </summary>
    public float _skyhookDistanceTravelled;

    public float waterWheelGeneratedPower { get { return _waterWheelGeneratedPower; } }
    /// <summary>
    /// Accumulates OnWaterWheelGeneratedPower amounts between resets and is set back to 0 by
    /// ResetPerFrameValues.
    /// </summary>
    public float _waterWheelGeneratedPower;

    public bool DidUseHoverpackThisFrame { get { return _didUseHoverpackThisFrame; } set { _didUseHoverpackThisFrame = value; } }
    public bool _didUseHoverpackThisFrame;

    public bool DidUseRailrunnerThisFrame { get { return _didUseRailrunnerThisFrame; } set { _didUseRailrunnerThisFrame = value; } }
    public bool _didUseRailrunnerThisFrame;

    public int ChargesDetonated { get { return _chargesDetonated; } set { _chargesDetonated = value; } }
    /// <summary>
    /// Counts OnDetonatedCharge calls since the last ResetPerFrameValues, which sets it back to 0.
    /// </summary>
    public int _chargesDetonated;

    public List<int> _questsToRemove;

    /// <summary>
    /// Scan group to the StreamableData registered for it. RegisterScanTarget fills it and the scan
    /// group queries count over it.
    /// </summary>
    public Dictionary<ScanTargetGroup, List<StreamableData>> _scanTargetsPerGroup;

    // When network power levels manage to meet a criteria, at least for a while
    public Dictionary<int, Dictionary<int, float>> lowPowerNetworksTracker;  // power threshold -> (network ids -> duration below threshold)

    // Allow UI to tell Quest system to know about some context
    public bool _didCraftCurrentTarget;
    
    // ------------------------------------------------------------------------------------------
    // ------------------------------------------------------------------------------------------
    // UI Highlighting system
    // ------------------------------------------------------------------------------------------
    // ------------------------------------------------------------------------------------------

    [Header("UI Highlight Settings")]
    [Tooltip("Main canvas to be turned on or off")]
    [SerializeField] public Canvas _highlightCanvas;
    [Tooltip("This element will be positioned directly on top of the element we're highlighting")]
    [SerializeField] public RectTransform _highlightElement;

    [Tooltip("How long should each pulse last")]
    [SerializeField] public float _highlightPulseDuration;

    [Tooltip("How much will the highlighted element shake")]
    [SerializeField] public float _highlightShakeIntensity;
    [Tooltip("How often will the highlighted element shake." +
        "\n1 = every time it pulses." +
        "\n2 = every two times it pulses, etc.")]
    [SerializeField] public int _highlightShakeCycles;

    [Tooltip("Full set of animations to run")]
    [SerializeField] public AnimationSetting[] _highlightAnimations;


    [Header("Highlight - Target out of Screen")]
    [Tooltip("This element will be positioned at the edges of a scroll rect if the highlighted element is out of bounds")]
    [SerializeField] public RectTransform _highlightScrollRect;

    [Tooltip("The animation of the scroll rect indicator is a sine wave between 1 and this scale")]
    [SerializeField] public float _highlightScrollRectScale;

    [Tooltip("How fast does the sine animation run")]
    [SerializeField] public float _highlightScrollRectScaleSpeed;

    // Needed for animation
    public int _highlightedQuest;
    /// <summary>
    /// Set to Time.time, with the iteration count set to 0, whenever HighlightUIElement takes a
    /// target, so the pulse restarts from the beginning.
    /// </summary>
    public float _highlightPulseStartTime;
    public int _highlightPulseIteration;
    /// <summary>
    /// Last target passed to HighlightUIElement. UpdateUIHighlight leaves the highlight alone while
    /// the closest target is still this one.
    /// </summary>
    public UnityEngine.Component _highlightedElement;
    /// <summary>
    /// Found by HighlightUIElement walking up the target's parents. UpdateUIHighlight sets it to
    /// null before each new highlight.
    /// </summary>
    public Canvas _highlightedElementCanvas;
    /// <summary>
    /// When no quest is highlighted and this is set, UpdateUIHighlight hides the scroll rect
    /// indicator and clears this field.
    /// </summary>
    public ScrollRect _highlightedElementScrollRect;

    /// <summary>
    /// Serializable so that each entry of _highlightAnimations can be edited in the Unity
    /// inspector. Curve, From and To are stored with the target fields that their tooltips
    /// describe.
    /// </summary>
    [System.Serializable]
    public struct AnimationSetting {
        [Tooltip("NOT shown in game - just to make the Unity inspector easier to use")]
        public string Name;

        [Tooltip("The Transform's Scale will animate")]
        public RectTransform TargetScale;

        [Tooltip("The Transform's Size - size between its anchors - will animate")]
        public RectTransform TargetSize;

        [Tooltip("The Transform's Anchored Position will animate")]
        public RectTransform TargetPosition;

        [Tooltip("The Unity Image's Pixels Per Unit size will animate. Only uses the X field.")]
        public Image TargetImageSliceSize;

        [Tooltip("The Canvas Group's alpha will animate. Only uses the X field.\nDoesn't touch interactable properties.")]
        public CanvasGroup TargetFade;

        public AnimationCurve Curve;
        public Vector3 From;
        public Vector3 To;
    }

    /// <summary>
    /// Runs the real setup as a coroutine because it has to wait on asynchronous quest loading and
    /// achievement initialisation. ResetAllProgress also enters here.
    /// </summary>
    public void Start() { StartCoroutine(LateStart()); }

    /// <summary>
    /// Rebuilds all tracking state in order: fresh quest sets, quest data loaded only once,
    /// trackers recreated, achievements awaited, dependency links built and active quests
    /// restarted. Until SetupQuestProgressionDependencies assigns questProgressionDependencies on
    /// the first run, LateUpdate does nothing.
    /// </summary>
    public IEnumerator LateStart()
    {
        // Get all quest files
        // Save hash set of entire quest list
        var unstartedSet = new HashSet<int>();
        // unstartedSet and unstartedQuestData are the same object, so the Add calls in the load
        // callbacks and the UnionWith call below both fill the field.
        unstartedQuestData = unstartedSet;

        var activeSet = new HashSet<int>();
        activeQuestIds = activeSet;

        completedQuestIds = new HashSet<int>();

        // Cleared in place rather than replaced, so any code holding the shownQuests list sees it
        // empty.
        _shownQuests.Clear();

        // Quest data loads only once. On later resets every loaded quest goes back to unstarted.
        if (_questsToIds == null)
        {
            var dict = new Dictionary<int, QuestData>();
            // One promise per quest index, from 0 to numberOfQuests - 1. Each index is also the
            // key the quest gets in _questsToIds and in every id set.
            var loadTasks = new RSG.IPromise[PlayerQuestDatabase.instance.numberOfQuests];
            for (int i = 0; i != PlayerQuestDatabase.instance.numberOfQuests; ++i)
            {
                // Copies the loop variable so each callback records its own index. A lambda that
                // captured i itself would see the value i has when the callback runs.
                int index = i;
                QuestData qD = ScriptableObject.CreateInstance<QuestData>();
                loadTasks[i] = qD.QueryQuestData(i).Then(data =>
                {
                    // Writes to the shared set and dictionary are done under a lock on the set.
                    // _questsToIds is assigned only after every promise has resolved, so it is
                    // never a partly filled map.
                    lock (unstartedQuestData)
                    {
                        unstartedQuestData.Add(index);
                        dict.Add(index, qD);
                    }
                });
            }
            // Suspends the coroutine until all load promises have resolved. Evaluation cannot
            // start earlier because questProgressionDependencies is still null.
            yield return RSG.Promise.All(loadTasks).AsCoroutine();
            _questsToIds = dict;
        }
        else
        {
            // Later resets reuse the QuestData objects already loaded and put every id back into
            // unstarted, e.g. 40 loaded quests give an unstarted set of 40 ids.
            unstartedSet.UnionWith(_questsToIds.Keys);
        }

        // Resets every lifetime build count to zero for all builder infos.
        PopulateLifetimeMachines();

        hasLookedAround = false;
        hasWalked = false;
        hasSprinted = false;
        hasJumped = false;
        hasTriggeredAlternateDialogue = false;
        hasNavigatedToolbarVertical = false;
        hasNavigatedToolbarHorizontal = false;
        hasInteractedWithResearchPedestal = false;

        _questsToRemove = new List<int>();

        inspectedMachineInfos = new HashSet<BuilderInfo>();
        usedTools = new HashSet<EquippableResourceInfo>();
        builtMachines = new HashSet<BuilderInfo>();
        machinesBuiltThisFrame = new List<(BuilderInfo, int)>();
        machinesBuiltThisFramePositions = new List<Vector3Int>();
        machinesErasedThisFrame = new HashSet<BuilderInfo>();
        needsMoreCores = false;

        pickaxeMinedMaterialsThisFrame = new HashSet<int>();
        pickaxeFailedToMineMaterialsThisFrame = new HashSet<int>();
        failedToDrillMaterialThisFrame = new HashSet<int>();
        moleFailedToMineMaterialThisFrame = new HashSet<int>();
        chargeFailedToMineMaterialThisFrame = new HashSet<int>();

        hasMinedOreWithPickaxe = false;
        // Quest Menus
        ResetOpenMenus();

        questStartTimestamps = new Dictionary<int, int>();
        questFinishTimestamps = new Dictionary<int, int>();

        equippedItems = new HashSet<ResourceInfo>();
        resourcesPickedUpThisFrame = new HashSet<ResourceInfo>();
        drillSuccesses = new HashSet<DrillStats>();
        veinsDepletedPerResource = new Dictionary<int, int>();
        assemblerCrafted = new HashSet<AssemblerStats>();
        threshedPlants = new HashSet<ResourceAmountPair>();
        grownPlants = new HashSet<ResourceAmountPair>();
        insertersThatGaveResourcesThisFrame = new List<InserterInstance>();
        insertersThatTookResourcesThisFrame = new List<InserterInstance>();
        filterInsertersSetThisFrame = new List<int>();
        plantsGrowingThisFrame = new List<int>();

        machineBuiltThisFrame = false;
        lastBuiltMachines = new Dictionary<MachineTypeEnum, Vector3Int>();

        resourceDepositedCount = new Dictionary<MachineTypeEnum, HashSet<ResourceAmountPair>>();
        craftedCount = new Dictionary<int, int>();
        craftingInitiatedCount = new Dictionary<int, int>();
        craftedFromRawCount = new Dictionary<int, int>();
        craftedFromRecipes = new Dictionary<int, int>();

        questTriggeredInteractions = new Dictionary<string, List<Interaction>>();
        enteredTriggerZoneTags = new HashSet<string>();
        exitedTriggerZoneTags = new HashSet<string>();
        triggerZonesWithTags = new Dictionary<string, List<TriggerZone>>();
        questMarkers = new HashSet<string>();
        questMarkersThisFrame = new HashSet<string>();

        lowPowerNetworksTracker = new Dictionary<int, Dictionary<int, float>>();
        dialogueEntriesPlayed = new HashSet<int>();
        unlocksActivatedThisFrame = new HashSet<int>();

        lastAchievementProgressNotified = new Dictionary<string, int>();
        // Waits for achievement initialisation and then its start. The trackers above already
        // exist at this point, so gameplay reports made during the wait are recorded.
        yield return AchievementsProgress.instance.LateInitialize().AsCoroutine();
        yield return AchievementsProgress.instance.LateStart().AsCoroutine();

        _scanTargetsPerGroup = new Dictionary<ScanTargetGroup, List<StreamableData>>();

        // Needs _questsToIds to be filled. On the first run, assigning
        // questProgressionDependencies here is what lets LateUpdate begin evaluating.
        SetupQuestProgressionDependencies();

        // Outside the editor, every unstarted quest's objectives are set to the checkpoint id that
        // TrackingManager reports.
        if (!Application.isEditor)
        {
            var lastCheckId = TrackingManager.instance.GetLastCheckpointId();

            // set quests objectives progress to the last checkpoint id
            foreach (var unstartedQ in unstartedQuestData)
            {
                IdToQuestData(unstartedQ).SetLastCheckpoint(lastCheckId);
            }
        }

        // Turn on all currently unlocked quest prefabs
        RestartActiveQuests();

        // Set initial values of per-frame trackers
        ResetPerFrameValues();
        yield break;
    }

    // Used for quests that want to check how many machines were lifetime built
    // Create a slot for all machines with zero
    public void PopulateLifetimeMachines()
    {
        // Builds a new dictionary, so counts gathered before are discarded. Every builder info id
        // gets 0, which lets GetMachinesBuiltOverLifetime(BuilderInfo) index it directly.
        lifetimeMachinesBuilt = new Dictionary<int, int>();
        foreach (BuilderInfo builderInfo in BuilderMenuManager.instance.allBuilderInfos)
        {
            lifetimeMachinesBuilt[builderInfo.id] = 0;
        }
    }

    // If a quest was already restarted on a previous level (generation) or if it was saved, turn it on
    public void RestartActiveQuests()
    {
        // Restarts whatever activeQuestIds holds at this moment. LoadQuestState assigns a new set,
        // so quests from a load that ran before this point are restarted here.
        foreach (var activeQuestId in activeQuestIds)
        {
            IdToQuestData(activeQuestId).RestartQuest();
        }
    }

    // Some quests might have changed names or been deleted
    // Check to make sure the player save quest ids are still valid
    public void ValidateQuests(HashSet<int> questList, bool clearWakeLists = true)
    {
        // Invalid ids are collected first because removing from questList inside its own foreach
        // would invalidate the enumerator.
        List<int> removeals = new List<int>();
        foreach(int questId in questList)
        {
            if (!_questsToIds.TryGetValue(questId, out QuestData qD))
            {
                removeals.Add(questId);
                continue;
            }
        }

        // The wake lists are replaced whenever clearWakeLists is true, whether or not any id
        // turned out to be invalid.
        if(clearWakeLists)
        {
            wakeOnQuestsChanged = new List<ProgressionCondition>();
            wakeOnMachineBuilt = new List<ProgressionCondition>();
        }

        foreach(int questId in removeals)
        {
            questList.Remove(questId);
        }
    }


    public void SetupQuestProgressionDependencies()
    {
        // Rebuilt from scratch on each call, so running it again does not add duplicate
        // conditions.
        questProgressionDependencies = new Dictionary<QuestData, List<QuestProgressionCondition>>();
        List<QuestData> allQuests = new List<QuestData>(_questsToIds.Values);
        foreach (QuestData qData in allQuests)
        {
            foreach(ProgressionCondition condition in qData.objectives)
            {
                if(condition is QuestProgressionCondition)
                {
                    QuestProgressionCondition progressingOnQuest = (QuestProgressionCondition)condition;
                    QuestData dependencyQuest = progressingOnQuest.questData;

                    if(dependencyQuest == null)
                    {
                        Debug.LogWarning("Progression condition on quest " + qData.GetQuestName() + " is missing it's quest dependency.");
                        continue;
                    }

                    List<QuestProgressionCondition> currentList;
                    // Get-or-create: the first dependant of a quest creates its list, and later
                    // dependants append to it.
                    if(!questProgressionDependencies.TryGetValue(dependencyQuest, out currentList))
                    {
                        currentList = new List<QuestProgressionCondition>();
                        questProgressionDependencies[dependencyQuest] = currentList;
                    }

                    currentList.Add(progressingOnQuest);
                    // Locked by the dependency's status from the start, as on each later status change.
                    progressingOnQuest.ChangeLockBecauseOfQuest(dependencyQuest.GetQuestStatus());
                }
            }
        }
    }

    // ResetAllProgress is a publicly callable function that resets quest state.
    // Used to reset quest state on generation.
    public void ResetAllProgress()
    {
        // Restarts the LateStart coroutine. All trackers are replaced, while the loaded QuestData
        // objects in _questsToIds are kept and their ids go back to unstarted.
        Start();
    }

    public void LateUpdate()
    {
        // LateStart is still waiting on quest data or achievements and has not made the trackers.
        if (questProgressionDependencies == null)
        {
            return;
        }

        // With questCheckIntervalInFrames at 1, (counter + 1) % 1 is always 0, so quests are
        // checked every frame. With an interval of 3 the counter would run 1, 2, 0 and a check
        // would happen every third frame.
        questCheckCounter = (questCheckCounter + 1) % questCheckIntervalInFrames;
        if(questCheckCounter != 0)
        {
            return;
        }

        // GetPerFrameValues must come before EvaluateQuests so that lastBuiltMachines is filled.
        // ResetPerFrameValues must come after it so each per-frame record is evaluated once.
        // UpdateUIHighlight runs last, when those records are already cleared.
        GetPerFrameValues();

        EvaluateQuests();

        ResetPerFrameValues();

        UpdateUIHighlight();
    }

    // Used to convert an id to the quest data for use
    public QuestData IdToQuestData(int id)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that is not in
        // _questsToIds.
        return _questsToIds[id];
    }

    public void GetPerFrameValues()
    {
        // True when at least one build was reported since the last reset.
        machineBuiltThisFrame = machinesBuiltThisFrame.Count > 0;
        if(machineBuiltThisFrame)
        {
            lastBuiltMachines.Clear();
            for(int index = machinesBuiltThisFrame.Count - 1; index >= 0; --index)  //  Iterate backwards since we want to set the newest items in the list
            {
                (BuilderInfo info, int variantIndex) = machinesBuiltThisFrame[index];
                // Example: belts built at A and then at B this frame. Index 1 (B) is visited first
                // and claims the belt type, and A is then skipped by the ContainsKey test. Builds
                // whose variant has no model are ignored.
                var modelInfo = info.GetModelOfVariant(variantIndex);
                if(modelInfo != null && !lastBuiltMachines.ContainsKey(modelInfo.type.machineType))
                    lastBuiltMachines[modelInfo.type.machineType] = machinesBuiltThisFramePositions[index];
            }
        }
    }

    /// <summary>
    /// Clears only the per-frame trackers. Persistent data such as builtMachines, the crafted
    /// counts, questMarkers and flags like hasWalked is left as it is. lastBuiltMachines is cleared
    /// here too, so it is empty outside evaluation.
    /// </summary>
    public void ResetPerFrameValues()
    {
        equippedItems.Clear();
        resourcesPickedUpThisFrame.Clear();
        insertersThatGaveResourcesThisFrame.Clear();
        insertersThatTookResourcesThisFrame.Clear();
        filterInsertersSetThisFrame.Clear();
        plantsGrowingThisFrame.Clear();
        machinesBuiltThisFrame.Clear();
        machinesBuiltThisFramePositions.Clear();
        machinesErasedThisFrame.Clear();
        pickaxeMinedMaterialsThisFrame.Clear();
        pickaxeFailedToMineMaterialsThisFrame.Clear();
        usedTools.Clear();
        needsMoreCores = false;
        failedToDrillMaterialThisFrame.Clear();
        moleFailedToMineMaterialThisFrame.Clear();
        chargeFailedToMineMaterialThisFrame.Clear();
        lastBuiltMachines.Clear();
        questMarkersThisFrame.Clear();
        _didCraftCurrentTarget = false;

        //low network checks
        lowPowerNetworksTracker.Clear();

        DidUseHoverpackThisFrame = false;
        DidUseRailrunnerThisFrame = false;
        _skyhookDistanceTravelled = 0;
        unlocksActivatedThisFrame.Clear();

        ChargesDetonated = 0;

        _waterWheelGeneratedPower = 0;
    }
    
    // The main update function. Start/Complete quests
    public void EvaluateQuests()
    {
        // Scratch lists reused on each call, so no list is allocated every frame.
        readyToStart.Clear();
        completed.Clear();

        // Check if quests need to be updated
        foreach (var quest in shownQuests)
        {
            // Only quests in the shown list are tested for completion.
            if (quest.ChecksHaveBeenCompleted())
            {
                completed.Add(quest);
            }
        }

        // Completion is applied after the scan because CompleteQuest removes from _shownQuests,
        // which the loop above is enumerating.
        foreach (var q in completed)
        {
            CompleteQuest(q);
        }

        // Unstarted quests whose start conditions are met become active and shown,
        // so a quest completed above starts its dependents in the same frame
        foreach (var questId in unstartedQuestData)
        {
            QuestData quest = IdToQuestData(questId);
            // Every unstarted quest has its start condition evaluated on every checked frame.
            if (quest.EvaluateStartCondition())
            {
                readyToStart.Add(quest);
            }
        }

        // Started in a second pass because StartQuest removes ids from unstartedQuestData, which
        // the loop above is enumerating.
        foreach (var q in readyToStart)
        {
            StartQuest(q);
        }
    }

    /// <summary>
    /// Spawns an indicator from QuestIconDatabase's prefab and gives it the quest and the visual.
    /// It returns without doing anything when the database instance is missing.
    /// </summary>
    public void ShowQuestVisual(QuestData quest, QuestTag.QuestVisual visual)
    {
        if(!QuestIconDatabase.instance)
            return;

        var indicatorPrefab = QuestIconDatabase.instance._indicatorPrefab;
        var obj = Instantiate(indicatorPrefab.gameObject);
        var indicatorAnim = obj.GetComponent<QuestIndicatorAnimator>();
        indicatorAnim.quest = quest;
        indicatorAnim.visual = visual;
        IngameDebugConsole.DebugLogChannel("Quest", "TODO: Show Quest Visual: " + visual);
    }

    public void PlayQuestSound(QuestTag.QuestSound sound)
    {
        SoundEffectManager.instance.Play(sound);
        IngameDebugConsole.DebugLogChannel("Quest", "TODO: Play Quest Sound: " + sound);
    }

    /// <summary>
    /// Resets the quest using its database index, not its GetId value.
    /// </summary>
    public void DebugResetQuest(QuestData quest)
    {
        quest.ResetData(PlayerQuestDatabase.instance.GetQuestDataIndex(quest));
    }

    // Turn on all sub-prefabs that were visual cues for the player
    public void StartQuest(QuestData quest)
    {
        // The set and list changes happen before quest.StartQuest runs, so the quest already
        // counts as active inside its own start logic. Dependants are then updated with the Active
        // status.
        int questId = quest.GetId();
        unstartedQuestData.Remove(questId);
        activeQuestIds.Add(questId);
        _shownQuests.Add(quest);
        questStartTimestamps[questId] = (int)Time.time;

        quest.StartQuest();

        UpdateQuestProgressionDependencies(quest, QuestProgressionCondition.QuestStatus.Active);
    }

    // Moves a quest from active quests to completed, then displays completion feedback
    // The feedback includes sound effects, remote quest nodes, and HUD visual effects
    public void CompleteQuest(QuestData quest)
    {
        // Mirrors StartQuest: the id moves from active to completed and the quest leaves the shown
        // list before quest.CompleteQuest runs, and dependants then receive the Completed status.
        int questId = quest.GetId();
        activeQuestIds.Remove(questId);
        completedQuestIds.Add(questId);
        _shownQuests.Remove(quest);
        questFinishTimestamps[questId] = (int)Time.time;

        quest.CompleteQuest();

        UpdateQuestProgressionDependencies(quest, QuestProgressionCondition.QuestStatus.Completed);
    }

    // When a quest status changes, the dependencies need to be told
    public void UpdateQuestProgressionDependencies(QuestData quest, QuestProgressionCondition.QuestStatus currentStatus)
    {
        // A quest that nothing depends on has no entry, so the call does nothing.
        if(questProgressionDependencies.TryGetValue(quest, out List<QuestProgressionCondition> updateOnQuestStatusUpdates))
        {
            foreach(QuestProgressionCondition condition in updateOnQuestStatusUpdates)
            {
                condition.ChangeLockBecauseOfQuest(currentStatus);
            }
        }
    }

    /// <summary>
    /// Waits four seconds and then shows one reward per frame, e.g. three rewards appear on three
    /// consecutive frames after the delay.
    /// </summary>
    public IEnumerator ShowRewardsDelay(List<Reward> rewards)
    {
        yield return new WaitForSeconds(4.0f);

        foreach (var item in rewards)
        {
            item.ShowReward();
            yield return null;
        }
    }

    /// <summary>
    /// Looks the id up with IdToQuestData, so an id that is not in _questsToIds throws.
    /// </summary>
    public void CompleteQuest(int questID)
    {
        CompleteQuest(IdToQuestData(questID));
    }
    
    /// <summary>
    /// All three status checks key on PlayerQuestDatabase's index for the quest, which matches the
    /// index used as the key when LateStart loads quest data.
    /// </summary>
    public bool IsQuestUnstarted(QuestData qData)
    {

        return (unstartedQuestData.Contains(PlayerQuestDatabase.instance.GetQuestDataIndex(qData)));
    }

    public bool IsQuestActive(QuestData qData)
    {
        return (activeQuestIds.Contains(PlayerQuestDatabase.instance.GetQuestDataIndex(qData)));
    }
    public bool IsQuestCompleted(QuestData qData)
    {
        return (completedQuestIds.Contains(PlayerQuestDatabase.instance.GetQuestDataIndex(qData)));
    }

    /// <summary>
    /// An n equal to or above shownQuests.Count gives null, e.g. with 2 shown quests, n = 2 returns
    /// null.
    /// </summary>
    public QuestData NthActiveQuest(int n)
    {
        if(n >= shownQuests.Count)
        {
            return null;
        }

        return shownQuests[n];
    }

    public int GetNumActiveQuests()
    {
        return shownQuests.Count;
    }

    // Alert the quest system that an alternate info has been observed
    public void OnAlternateDialogueTriggered()
    {
        hasTriggeredAlternateDialogue = true;
    }

    // Check to see if a quest has triggered alternate info
    public bool HasAlternateDialogueTriggered()
    {
        return hasTriggeredAlternateDialogue;
    }

    // Register a TriggerZone so we can check where the player is later
    public void RegisterTriggerZone(string tag, TriggerZone triggerZone)
    {
        // Appends to the tag's existing list or creates one. The same zone registered twice
        // appears twice in the list.
        if(triggerZonesWithTags.TryGetValue(tag, out List<TriggerZone> triggerZones))
        {
            triggerZones.Add(triggerZone);
        }
        else
        {
            List<TriggerZone> newTriggerZones = new List<TriggerZone>();
            newTriggerZones.Add(triggerZone);
            triggerZonesWithTags[tag] = newTriggerZones;
        }
    }

    // Interactions that are created by quests cannot be placed on the map via LootSpawner
    // This creates a place for it to live until later in the game.
    public void RegisterQuestTriggeredInteraction(string tag, Interaction interaction)
    {
        // Get-or-create the tag's queue, then append, so interactions under one tag come out in
        // the order they were registered.
        if(!questTriggeredInteractions.TryGetValue(tag, out List<Interaction> interactions))
        {
            interactions = new List<Interaction>();
            questTriggeredInteractions[tag] = interactions;
        }

        interactions.Add(interaction);
    }

    /// <summary>
    /// Consumes the oldest interaction for the tag. It returns false for an unknown tag or an empty
    /// queue; otherwise it removes index 0 before triggering, so each interaction fires once.
    /// </summary>
    public bool TriggerQuestDrivenInteraction(string tag)
    {
        if(!questTriggeredInteractions.TryGetValue(tag, out List<Interaction> interactions))
        {
            return false;
        }

        if(interactions.Count <= 0)
        {
            return false;
        }


        Interaction interaction = interactions[0];
        interactions.RemoveAt(0);
        interaction.TriggerInteraction();
        return true;
    }
    /// <summary>
    /// Succeeds only while lastBuiltMachines holds the type, which is during the evaluation of the
    /// frame the machine was built. The tip spawns at the build cell plus offsetPosition, e.g. cell
    /// (4,0,7) with offset (0,2,0) gives (4,2,7).
    /// </summary>
    public bool TriggerTutorialTip(MachineTypeEnum lastBuiltMachineType, TutorialTip tutorialTipPrefab, Vector3 offsetPosition)
    {
        if(!lastBuiltMachines.TryGetValue(lastBuiltMachineType, out Vector3Int lastBuiltMachinePosition))
        {
            return false;
        }

        Vector3 triggerPosition = lastBuiltMachinePosition + offsetPosition;
        TutorialTip newTip = Instantiate(tutorialTipPrefab, triggerPosition, Quaternion.identity);

        return true;
    }

    // Check if we're in a certain zone
    public bool InTriggerZone(string tag)
    {
        // Reads the same set as HasEnteredTriggerZone. A tag stays in it from OnEnterTriggerZone
        // until OnExitTriggerZone.
        return enteredTriggerZoneTags.Contains(tag);
    }

    public void OnEnterTriggerZone(string tag)
    {
        enteredTriggerZoneTags.Add(tag);
    }
    /// <summary>
    /// Records the exit permanently in exitedTriggerZoneTags and drops the tag from the entered
    /// set.
    /// </summary>
    public void OnExitTriggerZone(string tag)
    {
        exitedTriggerZoneTags.Add(tag);
        enteredTriggerZoneTags.Remove(tag);
    }

    public bool HasEnteredTriggerZone(string tag)
    {
        return enteredTriggerZoneTags.Contains(tag);
    }

    public bool HasExitedTriggerZone(string tag)
    {
        return exitedTriggerZoneTags.Contains(tag);
    }

    // Check if a QuestMarker was triggered
    public void OnTriggeredQuestMarker(string tag)
    {
        // The marker goes into both the permanent set and the per-frame set.
        questMarkers.Add(tag);
        questMarkersThisFrame.Add(tag);
    }

    public bool HasQuestMarkerBeenTriggered(string tag)
    {
        return questMarkers.Contains(tag);
    }
    // Vertical Belt Rotation Tutorial Trackers
    public void OnPlayerRotatedBelt()
    {
        HasRotatedBelt = true;
    }
    public void OnPlayerSelectedVerticalBelt()
    {
        HasUsedVerticalBelt = true;
    }

    /// <summary>
    /// Targets without a group are ignored. A group's list is created the first time one of its
    /// targets is registered.
    /// </summary>
    public void RegisterScanTarget(StreamableData streamableData)
    {
        if(streamableData.group == null)
            return;

        if(_scanTargetsPerGroup.TryGetValue(streamableData.group, out List<StreamableData> scanTargets))
        {
            scanTargets.Add(streamableData);
        }
        else
        {
            _scanTargetsPerGroup[streamableData.group] = new List<StreamableData>() { streamableData };
        }
    }

    // Functions for scan group quests
    public int GetScanGroupPlayerScans(ScanTargetGroup scanGroup)
    {
        if(scanGroup == null)
            return 0;

        // Counts the registered targets whose IsOnPoI returns true, e.g. 5 registered with 2
        // returning true gives 2, which is then compared against GetScanGroupMaxScans' 5.
        if(_scanTargetsPerGroup.TryGetValue(scanGroup, out List<StreamableData> scanTargets))
        {
            int playerHasScanned = 0;
            foreach(StreamableData scanTarget in scanTargets)
            {
                if(scanTarget.IsOnPoI())
                {
                    playerHasScanned++;
                }
            }

            return playerHasScanned;
        }

        return 0;
    }

    public int GetScanGroupMaxScans(ScanTargetGroup scanGroup)
    {
        if(scanGroup == null)
            return 0;

        if(_scanTargetsPerGroup.TryGetValue(scanGroup, out List<StreamableData> scanTargets))
        {
            // The maximum is simply the number of targets registered for the group, and 0 for a
            // null or unknown group.
            return scanTargets.Count;
        }

        return 0;
    }

    public bool HasQuestMarkerBeenTriggeredThisFrame(string tag)
    {
        return questMarkersThisFrame.Contains(tag);
    }

    // Track whether the player has looked around
    public void OnLookAround()
    {
        hasLookedAround = true;
    }
    public bool HasLookedAround()
    {
        return hasLookedAround;
    }
    public void OnWalk() { hasWalked = true; }
    public void OnSprint() { hasSprinted = true; }
    public bool HasWalked() { return hasWalked; }
    public bool HasSprinted() { return hasSprinted; }

    public void OnJump() { hasJumped = true; }
    public bool HasJumped() { return hasJumped; }
    public void OnInspectMachine(BuilderInfo info) { inspectedMachineInfos.Add(info); }
    public bool HasInspectedMachineType(BuilderInfo info)
    {
        return inspectedMachineInfos.Contains(info);
    }

    /// <summary>
    /// A missing entry logs a warning and returns 0, which looks the same as a quest that started
    /// at second 0.
    /// </summary>
    public int GetQuestStartTime(QuestData qData)
    {
        if(questStartTimestamps.TryGetValue(qData.GetId(), out int startTime))
        {
            return startTime;
        }

        IngameDebugConsole.DebugLogWarning("Provided quest (" + qData.GetQuestName() + ") could not find a lookup for start time! Returning 0");
        return 0;
    }
    public int GetQuestFinishTime(QuestData qData)
    {
        if(questFinishTimestamps.TryGetValue(qData.GetId(), out int finishTime))
        {
            return finishTime;
        }
        else
        {
            IngameDebugConsole.DebugLogWarning("Provided quest (" + qData.GetQuestName() + ") could not find a lookup for finish time!");
        }

        return 0;
    }
    public void OnNavigateToolbarHorizontal() { hasNavigatedToolbarHorizontal = true; }
    public bool HasNavigatedToolbarHorizontal() { return hasNavigatedToolbarHorizontal; }
    public void OnNavigateToolbarVertical() { hasNavigatedToolbarVertical = true; }
    public bool HasNavigatedToolbarVertical() { return hasNavigatedToolbarVertical; }

    public void OnInteractWithResearchPedestal() { hasInteractedWithResearchPedestal = true; }
    public bool HasInteractedWithResearchPedestal() { return hasInteractedWithResearchPedestal; }

    /// <summary>
    /// Records the build in three places: the paired per-frame lists at the same index, the
    /// persistent builtMachines set, and the lifetime count, which starts at 1 for an id not yet in
    /// the dictionary.
    /// </summary>
    public void OnBuildMachine(BuilderInfo info, MachineTypeEnum machineType, Vector3Int position, int variantIndex)
    {
        machinesBuiltThisFrame.Add((info, variantIndex));
        machinesBuiltThisFramePositions.Add(position);
        builtMachines.Add(info);
        lifetimeMachinesBuilt[info.id] = lifetimeMachinesBuilt.TryGetValue(info.id, out int built) ? built + 1 : 1;
    }
    public bool HasBuiltMachine(BuilderInfo info)
    {
        return builtMachines.Contains(info);
    }
    /// <summary>
    /// Matches on the pair of info and variant, so a build of variant 1 does not satisfy a query
    /// for variant 0.
    /// </summary>
    public bool HasBuiltMachineThisFrame(BuilderInfo info, int variantIndex)
    {
        return machinesBuiltThisFrame.Contains((info, variantIndex));
    }
    public void OnPlayerErasedMachine(BuilderInfo info)
    {
        if (info != null)
        {
            machinesErasedThisFrame.Add(info);
        }
    }
    public bool HasErasedMachineThisFrame(BuilderInfo info)
    {
        return machinesErasedThisFrame.Contains(info);
    }
    /// <summary>
    /// Indexes directly, so the builder's id must already be a key, as PopulateLifetimeMachines or
    /// the loaded save provides.
    /// </summary>
    public int GetMachinesBuiltOverLifetime(BuilderInfo builderInfo)
    {
        return lifetimeMachinesBuilt[builderInfo.id];
    }
    /// <summary>
    /// Adds up every builder whose variant-0 base type matches, e.g. two builder infos of that base
    /// type with 3 and 2 builds give 5.
    /// </summary>
    public int GetMachinesBuiltOverLifetime(MachineTypeEnum machineType)
    {
        int lifetimeSum = 0;
        foreach(KeyValuePair<int, int> pair in lifetimeMachinesBuilt)
        {
            BuilderInfo machineBuilderInfo = BuilderMenuManager.instance.FindInfoById(pair.Key);
            if(machineType == machineBuilderInfo.GetModelOfVariant(0).BaseType.machineType)
            {
                lifetimeSum += pair.Value;
            }
        }

        return lifetimeSum;
    }
    /// <summary>
    /// Needs variant 0 of info to have been built this frame, and tests only the first recorded
    /// build position. Every zone under the tag that has a BoxCollider must contain it. Zones
    /// without one are skipped, so a tag whose zones all lack box colliders returns true.
    /// </summary>
    public bool HasBuiltMachineWithinTriggerBox(BuilderInfo info, string tag)
    {
        if(!HasBuiltMachineThisFrame(info, 0))
        {
            return false;
        }

        if(!triggerZonesWithTags.TryGetValue(tag, out List<TriggerZone> triggerZones))
        {
            return false;
        }

        foreach(TriggerZone zone in triggerZones)
        {
            BoxCollider zoneCollider = zone.GetComponent<BoxCollider>();
            if(!zoneCollider)
            {
                continue;
            }

            // There is only one machine built this frame, so lets operate on that.
            Vector3 lastBuiltMachinePosition = machinesBuiltThisFramePositions[0];

            if(!zoneCollider.bounds.Contains(lastBuiltMachinePosition))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same zone rules as the build check, but the position tested is the BuilderInfo's own
    /// transform position.
    /// </summary>
    public bool HasErasedMachineWithinTriggerBox(BuilderInfo info, string tag)
    {
        if(!HasErasedMachineThisFrame(info))
        {
            return false;
        }

        if(!triggerZonesWithTags.TryGetValue(tag, out List<TriggerZone> triggerZones))
        {
            return false;
        }

        foreach(TriggerZone zone in triggerZones)
        {
            BoxCollider zoneCollider = zone.GetComponent<BoxCollider>();
            if(!zoneCollider)
            {
                continue;
            }

            // Operate on the machine that was erased this frame.
            Vector3 lastErasedMachinePosition = info.transform.position;

            if(!zoneCollider.bounds.Contains(lastErasedMachinePosition))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True only if every box zone under the tag has a PoweredMachineID whose supply has
    /// remainingPower equal to demand. A missing id or supply fails the check, and a tag with no
    /// box zones gives true.
    /// </summary>
    public bool HasPowerWithinTriggerBox(string tag)
    {
        if(!triggerZonesWithTags.TryGetValue(tag, out List<TriggerZone> triggerZones))
        {
            return false;
        }

        foreach(TriggerZone zone in triggerZones)
        {
            BoxCollider zoneCollider = zone.GetComponent<BoxCollider>();
            if(!zoneCollider)
            {
                continue;
            }

            PoweredMachineID id = zoneCollider.GetComponent<PoweredMachineID>();
            if(!id)
            {
                return false;
            }

            PowerSupply powerSupply = Game.instance.powerManager.GetMachineSupply(id);
            if(powerSupply == null)
            {
                return false;
            }

            if(powerSupply.remainingPower != powerSupply.demand)
            {
                return false;
            }
        }

        return true;
    }
    
    public void OnUseTool(EquippableResourceInfo info) { usedTools.Add(info); }
    public bool HasUsedTool(EquippableResourceInfo info) 
    { 
        return usedTools.Contains(info); 
    }
    /// <summary>
    /// The hint update and the flag are set together only the first time, so later mining reports
    /// do nothing.
    /// </summary>
    public void OnMineOreWithPickaxe()
    {
        if(!hasMinedOreWithPickaxe)
        {
            DynamicHintsSystem.UpdateState(DynamicHintsCatalog.PickaxeUsed, true);
            hasMinedOreWithPickaxe = true;
        }
    }
    public bool HasMinedOreWithPickaxe()
    {
        return hasMinedOreWithPickaxe;
    }
    public void OnMineMaterialWithPickaxe(VoxelMaterial resType)
    {
        pickaxeMinedMaterialsThisFrame.Add(resType.uniqueId);
    }
    public void OnNeedsMoreCores()
    {
        needsMoreCores = true;
    }
    public void OnFailToMineMaterialWithPickaxe(VoxelMaterial resType)
    {
        pickaxeFailedToMineMaterialsThisFrame.Add(resType.uniqueId);
    }

    public void OnFailToDrillMaterial(VoxelMaterial resType)
    {
        failedToDrillMaterialThisFrame.Add(resType.uniqueId);
    }

    public void OnFailToMineMaterialWithMOLE(VoxelMaterial resType)
    {
        moleFailedToMineMaterialThisFrame.Add(resType.uniqueId);
    }

    public void OnFailToMineMaterialWithCharge(VoxelMaterial resType)
    {
        chargeFailedToMineMaterialThisFrame.Add(resType.uniqueId);
    }
    public bool HasMinedMaterialWithPickaxe(VoxelMaterial resType)
    {
        return pickaxeMinedMaterialsThisFrame.Contains(resType.uniqueId);
    }

    public void OnDetonatedCharge()
    {
        ChargesDetonated += 1;
    }
    public bool NeedsMoreCores()
    {
        return needsMoreCores;
    }
    public bool HasFailedToMineMaterialWithPickaxe(VoxelMaterial resType)
    {        
        return pickaxeFailedToMineMaterialsThisFrame.Contains(resType.uniqueId);
    }
    public bool HasFailedToDrillMaterial(VoxelMaterial resType)
    {
        return failedToDrillMaterialThisFrame.Contains(resType.uniqueId);
    }
    public bool HasFailedToMineMaterialWithMOLE(VoxelMaterial resType)
    {
        return moleFailedToMineMaterialThisFrame.Contains(resType.uniqueId);
    }
    public bool HasFailedToMineMaterialWithCharge(VoxelMaterial resType)
    {
        return chargeFailedToMineMaterialThisFrame.Contains(resType.uniqueId);
    }

    /// <summary>
    /// With a material, checks that material's id in the given set. With null, any recorded failure
    /// counts, so any non-empty set returns true.
    /// </summary>
    public bool CheckIfFailedToMineAnythingThisFrame(HashSet<int> frameMineFails, VoxelMaterial resType)
    {
        if(resType != null)
        {
            return frameMineFails.Contains(resType.uniqueId);
        }
        else
        {
            return frameMineFails.Count > 0;
        }
    }

    public void OnEquipItem(ResourceInfo info)
    {
        equippedItems.Add(info);
    }

    public bool HasEquippedItem(ResourceInfo info)
    {
        return equippedItems.Contains(info);
    }

    /// <summary>
    /// Compares the builder info's modelIndex with the inserter's giving building type. One
    /// inserter from this frame that meets both tests is enough.
    /// </summary>
    public bool HasInserterGiven(BuilderInfo giveTo, ResourceInfo targetResource)
    {
        foreach(InserterInstance inserter in insertersThatGaveResourcesThisFrame)
        {
            if(inserter.IsGivingAtLeastType(targetResource) && giveTo.modelIndex == inserter.GetGivingBuildingType())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasInserterTaken(BuilderInfo takesFrom, ResourceInfo targetResource)
    {
        foreach(InserterInstance inserter in insertersThatTookResourcesThisFrame)
        {
            if(inserter.IsTakingAtLeastType(targetResource) && takesFrom.modelIndex == inserter.GetTakingBuildingType())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan as HasInserterGiven, but it matches on the machine type the inserter gives to
    /// instead of the building model.
    /// </summary>
    public bool HasInserterGivenToType(MachineTypeEnum giveTo, ResourceInfo targetResource)
    {
        foreach(InserterInstance inserter in insertersThatGaveResourcesThisFrame)
        {
            if(inserter.IsGivingAtLeastType(targetResource) && giveTo == inserter.GetGivingMachineType())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasInserterTakenFromType(MachineTypeEnum takeFrom, ResourceInfo targetResource)
    {
        foreach(InserterInstance inserter in insertersThatTookResourcesThisFrame)
        {
            if(inserter.IsTakingAtLeastType(targetResource) && takeFrom == inserter.GetTakingMachineType())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the resource's unique id was recorded this frame by a filter inserter.
    /// </summary>
    public bool HasFilterInserterBeenSet(ResourceInfo targetResource)
    {
        return filterInsertersSetThisFrame.Count > 0 && filterInsertersSetThisFrame.Contains(targetResource.uniqueId);
    }

    public void OnDrillSuccess(ResourceInfo minedResource)
    {
        drillSuccesses.Add(new DrillStats(minedResource.uniqueId, minedResource.nrCollected));
        IngameDebugConsole.DebugLogChannel("Drill", "Added Drill Success: " + minedResource.uniqueId);
    }

    /// <summary>
    /// Tests single records, not a sum: records (id 5, 10) and (id 5, 20) fail a target of 25,
    /// while AmountDrilled returns 30 for them.
    /// </summary>
    public bool HasDrillSuccess(ResourceInfo minedResource, int targetAmount)
    {
        foreach(DrillStats drillStat in drillSuccesses)
        {
            if(drillStat.uniqueId == minedResource.uniqueId && drillStat.amount >= targetAmount)
            {
                return true;
            }
        }
        return false;
    }

    public int AmountDrilled(ResourceInfo minedResource)
    {
        int foundAmount = 0;
        foreach(DrillStats drillStat in drillSuccesses)
        {
            if(drillStat.uniqueId == minedResource.uniqueId)
            {
                foundAmount += drillStat.amount;
            }
        }

        return foundAmount;
    }

    /// <summary>
    /// Refreshes the timers first, then looks up the threshold truncated to an int (12.7 reads the
    /// 12 entry). It succeeds if any network has gathered more than duration seconds, and a
    /// threshold with no entry gives false.
    /// </summary>
    public bool HasPowerNetworkBeenUnderForDuration(float powerThreshold, float duration)
    {
#pragma warning disable AZ0002
        UpdatePowerNetworksLowPowerTracking();
#pragma warning restore AZ0002

        if(lowPowerNetworksTracker.TryGetValue((int)powerThreshold, out Dictionary<int, float> lowPowerNetworks))
        {
            foreach(var networkPair in lowPowerNetworks)
            {
                if(networkPair.Value > duration)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds this frame's deltaTime to each network whose power is below a tracked threshold, and
    /// starts a new timer at deltaTime otherwise. Only thresholds already present as keys are
    /// updated, networks with zero power are skipped, and ResetPerFrameValues empties the tracker
    /// after each evaluation.
    /// </summary>
    public void UpdatePowerNetworksLowPowerTracking()
    {
        if(isEditingPowerNetworks)
        {
            // If the player is meddling with the power networks, ignore everything
            return;
        }

        foreach(PowerNet network in Game.instance.powerManager.GetAllNetworks())
        {
            ushort power = network.power;

            if(power <= 0)
            {
                continue;
            }

            foreach(var lowPowerTracker in lowPowerNetworksTracker)
            {
                if(power < lowPowerTracker.Key)
                {
                    Dictionary<int, float> lowPowerNetworks = lowPowerTracker.Value;
                    if(lowPowerNetworks.TryGetValue(network.ID, out float lastTime))
                    {
                        // Already watching this network - increment timer by delta
                        lowPowerNetworks[network.ID] = lastTime + Time.deltaTime;
                    }
                    else
                    {
                        // Start watching network from last frame
                        lowPowerNetworks[network.ID] = Time.deltaTime;
                    }
                }
            }
        }
    }

    public void OnVeinDepleted(ResourceInfo resourceInfo)
    {
        // Counts depletions per resource unique id, starting at 1 the first time a resource is
        // seen.
        if(veinsDepletedPerResource.TryGetValue(resourceInfo.uniqueId, out int nrOfVeinsDepleted))
        {
            veinsDepletedPerResource[resourceInfo.uniqueId] = nrOfVeinsDepleted + 1;
        }
        else
        {
            veinsDepletedPerResource[resourceInfo.uniqueId] = 1;
        }
    }

    public int GetVeinDepletedCount(ResourceInfo resourceInfo)
    {
        if(veinsDepletedPerResource.TryGetValue(resourceInfo.uniqueId, out int nrOfVeinsDepleted))
        {
            return nrOfVeinsDepleted;
        }
        else
        {
            return 0;
        }
    }
    //
    // Resource Crafting System
    // Assembler
    //
    public void OnAssemblerCraft(ResourceInfo assembled, int amount)
    {
        // Each report adds an id and amount record to the set shared with the smelter.
        assemblerCrafted.Add(new AssemblerStats(assembled.uniqueId, amount));
    }

    /// <summary>
    /// Like HasDrillSuccess, one record must reach targetAmount by itself. AmountCrafted sums the
    /// records instead.
    /// </summary>
    public bool HasAssemblerCrafted(ResourceInfo assembled, int targetAmount)
    {
        foreach(AssemblerStats assemblerStat in assemblerCrafted)
        {
            if(assemblerStat.uniqueId == assembled.uniqueId && assemblerStat.amount >= targetAmount)
            {
                return true;
            }
        }
        return false;
    }

    public int AmountCrafted(ResourceInfo assembledResource)
    {
        int foundAmount = 0;
        foreach(AssemblerStats assemblerStat in assemblerCrafted)
        {
            if(assemblerStat.uniqueId == assembledResource.uniqueId)
            {
                foundAmount += assemblerStat.amount;
            }
        }

        return foundAmount;
    }

    //
    // Smelter
    //
    public void OnSmelterCraft(ResourceInfo smelted, int amount)
    {
        // Writes into assemblerCrafted, so smelted and assembled amounts for the same resource id
        // are counted together.
        assemblerCrafted.Add(new AssemblerStats(smelted.uniqueId, amount));
    }

    public bool HasSmelterCrafted(ResourceInfo smelted, int targetAmount)
    {
        foreach(AssemblerStats smelterStat in assemblerCrafted)
        {
            if(smelterStat.uniqueId == smelted.uniqueId && smelterStat.amount >= targetAmount)
            {
                return true;
            }
        }
        return false;
    }

    public int AmountSmelted(ResourceInfo smelted)
    {
        int foundAmount = 0;
        foreach(AssemblerStats smelterStat in assemblerCrafted)
        {
            if(smelterStat.uniqueId == smelted.uniqueId)
            {
                foundAmount += smelterStat.amount;
            }
        }

        return foundAmount;
    }

    //
    // Thresh
    //
    public void OnThreshPlant(ResourceInfo info, int amount)
    {
        // Each report adds one resource and amount pair. The queries below test single pairs
        // (HasThreshedPlant) or sum them (AmountThreshed).
        threshedPlants.Add(new ResourceAmountPair(info.uniqueId, amount));
    }

    public bool HasThreshedPlant(ResourceInfo targetPlant, int amount)
    {
        foreach(ResourceAmountPair thresher in threshedPlants)
        {
            if(thresher.uniqueId == targetPlant.uniqueId && thresher.amount >= amount)
            {
                return true;
            }
        }

        return false;
    }

    public int AmountThreshed(ResourceInfo targetPlant)
    {
        int amountThreshed = 0;
        foreach(ResourceAmountPair thresher in threshedPlants)
        {
            if(thresher.uniqueId == targetPlant.uniqueId)
            {
                amountThreshed += thresher.amount;
            }
        }

        return amountThreshed;
    }

    //
    // Grow
    //

    // Should be called by the Planter instance inserting a plant
    public bool IsPlanterGrowing(ResourceInfo targetPlant)
    {
        // Reads the per-frame list that OnPlanterActivity fills, so it only holds during the frame
        // the planter reported.
        return plantsGrowingThisFrame.Contains(targetPlant.uniqueId);
    }

    // This is for the quests to determine if a plant has been grown properly
    public void OnGrowPlant(int plandId)
    {
        // Each growth adds a pair with amount 1. How many of these pairs remain separate depends
        // on ResourceAmountPair equality, since the set stores equal pairs once.
        grownPlants.Add(new ResourceAmountPair(plandId, 1));
    }
    public bool HasGrownPlant(ResourceInfo targetPlant, int amount)
    {
        foreach(ResourceAmountPair grower in grownPlants)
        {
            if(grower.uniqueId == targetPlant.uniqueId && grower.amount >= amount)
            {
                return true;
            }
        }

        return false;
    }
    public int AmountGrown(ResourceInfo targetPlant)
    {
        int amountGrown = 0;
        foreach(ResourceAmountPair grower in grownPlants)
        {
            if(grower.uniqueId == targetPlant.uniqueId)
            {
                amountGrown += grower.amount;
            }
        }

        return amountGrown;
    }

    /// <summary>
    /// Bumps the stored pair for resourceId in place or adds a new one at 1, so deposits of one
    /// resource into one machine type accumulate: three calls leave a pair with amount 3.
    /// </summary>
    public void IncrementResourceDepositedCount(MachineTypeEnum type, int resourceId)
    {
        if(resourceDepositedCount.TryGetValue(type, out HashSet<ResourceAmountPair> resourceList))
        {
            // Each deposit adds one to the resource's pair, so the amount check below reads the total.
            var pair = resourceList.FirstOrDefault(p => p.resourceId == resourceId);
            if (pair != null) pair.Increment(); else resourceList.Add(new ResourceAmountPair(resourceId, 1));
        }
        else
        {
            resourceList = new HashSet<ResourceAmountPair>();
            resourceList.Add(new ResourceAmountPair(resourceId, 1));
            resourceDepositedCount.Add(type, resourceList);
        }
    }

    public bool HasDepositedNumberOfResourcesIntoMachine(MachineTypeEnum type, ResourceInfo info, int amount)
    {
        if(resourceDepositedCount.TryGetValue(type, out HashSet<ResourceAmountPair> resourceList))
        {
            foreach(ResourceAmountPair resPair in resourceList)
            {
                if(resPair.uniqueId == info.uniqueId && resPair.amount >= amount)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The first call for an id stores 1, and each later call adds one.
    /// </summary>
    public void IncrementInitiatedResourceCrafting(int resourceInfoUniqueId)
    {
        if(!craftingInitiatedCount.TryGetValue(resourceInfoUniqueId, out int resCount))
        {
            craftingInitiatedCount[resourceInfoUniqueId] = 1;
        }
        else
        {
            craftingInitiatedCount[resourceInfoUniqueId]++;
        }
    }

    /// <summary>
    /// An id that was never counted gives false rather than comparing 0 against amount.
    /// </summary>
    public bool HasInitiatedCraftingResource(ResourceInfo info, int amount)
    {
        if(craftingInitiatedCount.TryGetValue(info.uniqueId, out int resAmount))
        {
            return resAmount >= amount;
        }

        return false;
    }


    public bool HasDialoguePlayed(NarrativeEntryData entry)
    {
        return dialogueEntriesPlayed.Contains(entry.GetId());
    }

    public void DialogueEntryPlayed(NarrativeEntryData entry)
    {
        dialogueEntriesPlayed.Add(entry.GetId());
    }


    public void OnUnlockTechThisFrame(int unlockId)
    {
        unlocksActivatedThisFrame.Add(unlockId);
    }
    public bool HasActivatedTechThisFrame(Unlock unlock)
    {
        return unlocksActivatedThisFrame.Contains(unlock.GetId());
    }
    // Reactors and Hoverpacks and Railrunner
    public void OnSkyHookDistanceTravelled(float amount)
    {
        _skyhookDistanceTravelled += amount;
    }

    public void OnWaterWheelGeneratedPower(float amount)
    {
        _waterWheelGeneratedPower += amount;
    }
    // Assembler and Smelter
    public void OnCraftResource(int resId, int amount)
    {
        // Adds to both the resource total and the current recipe's total, e.g. crafting 2 and then
        // 3 of resource 7 under recipe 12 leaves craftedCount[7] = 5 and craftedFromRecipes[12] =
        // 5. The recipe is whatever ProductionUI reports when the call is made.
        if(craftedCount.TryGetValue(resId, out int craftedAmount))
        {
            craftedCount[resId] = craftedAmount + amount;
        }
        else
        {
            craftedCount[resId] = amount;
        }

        SchematicsRecipeData currentRecipe = ProductionUI.instance.GetCurrentRecipe();
        int recipeId = currentRecipe.GetId();
        if(craftedFromRecipes.TryGetValue(recipeId, out int recipeCraftedAmount))
        {
            craftedFromRecipes[recipeId] = recipeCraftedAmount + amount;
        }
        else
        {
            craftedFromRecipes[recipeId] = amount;
        }
    }

    public int CraftedResourceCount(ResourceInfo info)
    {
        if(craftedCount.TryGetValue(info.uniqueId, out int craftedAmount))
        {
            return craftedAmount;
        }

        return 0;
    }

    // Human Input
    public void OnCraftResourceFromRaw(int resId)
    {
        // Counts calls, not amounts: each call adds one for the resource id.
        if(craftedFromRawCount.TryGetValue(resId, out int craftedFromRawAmount))
        {
            craftedFromRawCount[resId] = craftedFromRawAmount + 1;
        }
        else
        {
            craftedFromRawCount[resId] = 1;
        }
    }

    public bool HasInitiatedCraftingResourceFromRaw(ResourceInfo info, int amount)
    {
        if(craftedFromRawCount.TryGetValue(info.uniqueId, out int craftedFromrawAmount))
        {
            return craftedFromrawAmount >= amount;
        }

        return false;
    }

    public void OnPickupResource(ResourceInfo resourceInfo)
    {
        resourcesPickedUpThisFrame.Add(resourceInfo);
    }

    public bool DidPlayerPickupResource(ResourceInfo resourceInfo)
    {
        return resourcesPickedUpThisFrame.Contains(resourceInfo);
    }

    public void OnCraftRecipe(RecipeData recipe)
    {
        // Only logs the recipe title; no counter changes here.
        Debug.Log("Crafted recipe: " + recipe.GetTitle());
    }

    public int GetCraftedWithRecipeCount(RecipeData recipe)
    {
        int recipeId = recipe.GetId();
        if(craftedFromRecipes.TryGetValue(recipeId, out int craftedAmount))
        {
            return craftedAmount;
        }

        return 0;
    }

    /// <summary>
    /// The enum value is used as an array index; the array holds one entry per QuestMenus value.
    /// </summary>
    public bool HasOpenedMenu(QuestStatusAction.QuestMenus menu)
    {
        return hasOpenedMenu[(int)menu];
    }

    public void OnOpenMenu(QuestStatusAction.QuestMenus menu)
    {
        // Once a menu is marked opened it stays marked until ResetOpenMenus builds a new array.
        hasOpenedMenu[(int)menu] = true;
    }

    // Loading ----------------------------------------------------------------------
    public void ResetOpenMenus()
    {
        // The array length equals the number of QuestMenus values, and every entry starts false.
        hasOpenedMenu = new bool[System.Enum.GetValues(typeof(QuestStatusAction.QuestMenus)).Length];
    }

    /// <summary>
    /// Picks the highlight target nearest the projectile camera from
    /// QuestIconDatabase._highlightList. It falls back to the open button of the first unopened
    /// menu and completes the highlighted quest when neither exists. A new target is handed to
    /// HighlightUIElement, while the same target is left alone so its pulse keeps running.
    /// </summary>
    public void UpdateUIHighlight()
    {
        // -1 means no quest is highlighted. In that case only the scroll rect indicator is cleaned
        // up.
        if(_highlightedQuest == -1)
        {
            if(_highlightedElementScrollRect != null)
            {
                _highlightScrollRect.gameObject.SetActive(false);
                _highlightedElementScrollRect = null;
            }
            return;
        }
        
        // Calculate position
        UnityEngine.Component closestHighlight = null;
        // Starts at a very large distance so the first convertible target is always closer.
        float closestDistance = 9999999;
        foreach(var highlightTarget in QuestIconDatabase.instance._highlightList)
        {
            Transform t;
            // Each supported component type is turned into a transform. An unsupported type logs
            // an error and abandons the whole update for this frame.
            if (highlightTarget is RectTransform) t = highlightTarget.GetComponent<RectTransform>();
            else if (highlightTarget is CanvasGroup) t = highlightTarget.GetComponent<CanvasGroup>().transform;
            else if (highlightTarget is MeshRenderer) t = highlightTarget.GetComponent<MeshRenderer>().transform;
            else
            {
                Debug.LogError("Add new Conversion for type " + highlightTarget.GetType() + " to transform, in QuestIconDatabase._highlightElements");
                return;
            }
            t = EquippableToolButton.ActivateObject(t);
            var distance = Vector3.Distance(t.position, FLPCameraController.instance.ProjectileCamera.transform.position);
            if(distance < closestDistance)
            {
                // For seed grid slots, only the first entry of _highlightList in the same
                // GridLayoutGroup can be chosen. The inner loop compares icon names and stops at
                // the first slot in that grid, and firstSlot stays false when that slot has a
                // different icon.
                if (t.GetComponent<SeedGridSlotUIComponent>() != null)
                {
                    bool firstSlot = true;
                    var grid = t.GetComponentInParent<GridLayoutGroup>();
                    foreach (var slot in QuestIconDatabase.instance._highlightList)
                    {
                        if (slot.transform.parent == grid.transform) 
                        {
                            firstSlot = firstSlot && slot.GetComponent<SeedGridSlotUIComponent>().iconRenderer.transform.name == t.GetComponent<SeedGridSlotUIComponent>().iconRenderer.transform.name;
                            if (firstSlot)
                            {
                                break;
                            }
                        }
                    }
                    if (!firstSlot)
                    {
                        continue;
                    }
                }
                closestDistance = distance;
                closestHighlight = highlightTarget;
            }

        }

        if(closestHighlight == null)  // If the quest is already fulfilled, it does not have a highlight, so it is completable
        {
            // Unless the game can be complete with some steps failed
            if (QuestStatusAction.shouldOpenMenu)
            {
                // Only when shouldOpenMenu is set: walks QuestMenus values in ascending order and
                // takes the open button of the first menu not yet opened.
                foreach (var type in (QuestStatusAction.QuestMenus[])System.Enum.GetValues(typeof(QuestStatusAction.QuestMenus)))
                {
                    if (hasOpenedMenu[(int)type])
                        continue;

                    closestHighlight = GetHighlightToOpenMenu(type);
                    break;
                }
            }

            if(closestHighlight == null)
            {
                // With nothing left to point at, the quest at index _highlightedQuest in
                // _shownQuests is completed, which also removes it from that list.
                CompleteQuest(_shownQuests[_highlightedQuest]);
                return;
            }
        }

        if(closestHighlight == _highlightedElement)
        {
            return;
        }

        // Cleared so HighlightUIElement searches the new target's parents for a canvas.
        _highlightedElementCanvas = null;

        HighlightUIElement(closestHighlight);

    }

    /// <summary>
    /// Decides whether the resource counts as crafted for the highlighted quest and returns what to
    /// point at: the quick craft button, or the production node of the first missing ingredient, or
    /// null when that ingredient has no node.
    /// </summary>
    public Component GetHighlightForCraftingRecipe(ResourceInfo resourceInfo)
    {
        // Get current recipe
        SchematicsRecipeData currentRecipe = ProductionUI.instance.GetCurrentRecipe();

        // Has Did craft => get button to craft, else if we can craft => get button to craft, else get missing ingredient
        bool didCraftCurrentTarget = HasInitiatedCraftingResourceFromRaw(resourceInfo, 1);
        // Scans the highlighted quest's objectives. Craft conditions OR in initiated crafting.
        // Deposit and initiate-craft conditions are read by reflection through fields named
        // machine and resourceInfo, public or not.
        foreach (var target in _shownQuests[_highlightedQuest].objectives)
        {
            if (target.GetType() == typeof(CraftResourceCondition))
            {
                didCraftCurrentTarget |= HasInitiatedCraftingResource(resourceInfo, 1);

            } else if (target.GetType() == typeof(DepositResourceCondition) ||
                     target.GetType() == typeof(InitiateCraftResourceQuestCondition))
            {
                // When the condition targets a schematics machine and the same resource, the
                // result is replaced by whether the current recipe's crafted count reaches the
                // condition's amount, e.g. 4 crafted against amount 5 gives false.
                if ((target.GetType().GetField("machine", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target) is MachineTypeEnum assemblerEnum)
                    && (target.GetType().GetField("resourceInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target) is ResourceInfo assemblerItem)
                    && BuilderMenuManager.instance.IsModelSchematicsMachineType(assemblerEnum)
                    && resourceInfo == assemblerItem)//  The target is the assembler or smelter, and the assembly/smelt it from should match
                {
                    didCraftCurrentTarget = GetCraftedWithRecipeCount(currentRecipe) >= ((DepositResourceCondition)target).amount;
                    break;
                }
                if (target.GetType().GetField("resourceInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target) is ResourceInfo item
                    && resourceInfo == item)
                {
                    didCraftCurrentTarget |= HasInitiatedCraftingResource(resourceInfo, ((DepositResourceCondition)target).amount);
                    break;
                }
            }
        }


        // Re-fetched as this resource's own recipe for the current recipe's factory type before
        // stock is checked.
        currentRecipe = resourceInfo.GetRecipe(currentRecipe.factoryType);
        // The quick craft button wins when the flag from an earlier call is set or no ingredient
        // is out of stock, and the new result is stored in the flag. ResetPerFrameValues clears
        // the flag at the end of each evaluation.
        if (_didCraftCurrentTarget || !ProductionGraph.instance.isAnyOutOfStock(currentRecipe, null))
        {
            _didCraftCurrentTarget = didCraftCurrentTarget;
            return ProductionGraph.instance.quickCraftButton;
        }

        // We didn't craft, and we don't have materials... => highlight that
        var identifiedIngredient = ProductionGraph.instance.firstNotFulfilled(currentRecipe, null);

        SchematicsNode<ResourceInfo> node;
        if (ProductionGraph.instance.productionNodes.TryGetValue(identifiedIngredient.GetId(), out node))
        {
            return node.button;
        }
        return null;
    }

    public Component GetHighlightForTechTreeUnlock(Unlock unlock)
    {
        // Need to highlight the research pedestal first
        ResearchSelectionUnlock selectionUnlock = TechTree.instance.GetResearchSelectionResult();
        // When a research selection exists, only a matching unlock points at the research
        // pedestal's SelectableMarker, and a different unlock gets null. A match with no pedestal
        // in the scene falls through to the tech tree node.
        if(selectionUnlock != null)
        {
            // If this is our pick, and we haven't unlocked it yet - return it
            if(selectionUnlock.GetId() == unlock.GetId())
            {
                ResearchPedestal researchPedestal = FindObjectOfType<ResearchPedestal>();
                if(researchPedestal)
                {
                    return researchPedestal.GetComponent<SelectableMarker>();
                }
            }
            else
            {
                return null;
            }            
        }

        TechUnlockCatalog.Object catalogObject = TechUnlockCatalog.instance.FindCatalogObjectForUnlock(unlock);
        // Takes a node from the tech tree's UI pool and initialises it for the unlock, then
        // returns its TechTreeButton as the highlight.
        TechTreeNodeUI node = TechTree.instance.GetNewTechTreeNodeFromTechTreeNodeUIPool();
        node.Init(null, catalogObject, unlock, TechTreeButton.ButtonType.TECH_TREE_NODE, null);
        return node.GetComponentInChildren<TechTreeButton>();
    }

    public Component GetHighlightForButtonPrompt(string buttonPromptName, List<BuilderInfo> builderInfoSpecifier)
    {
        List<ButtonPromptItem> items = ButtonPromptContainer.instance.buttonPromptList;
        // With builder specifiers, a prompt must match both the name and the pre-tag key built
        // from them. Without specifiers, the first prompt with the name is used. No match gives
        // null.
        if(builderInfoSpecifier.Count > 0)
        {
            string buttonPromptKey = BuilderMenuManager.instance.GetButtonPromptKeyFromTags(builderInfoSpecifier);
            foreach(ButtonPromptItem item in items)
            {
                if(item.name == buttonPromptName && item.conditionPref._preTag == buttonPromptKey)
                {
                    return item.gameObject.GetComponent<CanvasGroup>();
                }
            }
        }
        else
        {
            foreach(ButtonPromptItem item in items)
            {
                if(item.name == buttonPromptName)
                {
                    return item.gameObject.GetComponent<CanvasGroup>();
                }
            }
        }
        return null;
    }

    public Component GetHighlightToOpenMenu(QuestStatusAction.QuestMenus menuType)
    {
        return GetMenuFromType(menuType)._openButton;
    }

    public CarouselMenu GetMenuFromType(QuestStatusAction.QuestMenus menu)
    {
        switch(menu)
        {
            // Any value without its own case, Power included, returns the power panel.
            default:
            case QuestStatusAction.QuestMenus.Power:
                return QuestStatusAction.instance._powerPanel;
            case QuestStatusAction.QuestMenus.Research:
                return QuestStatusAction.instance._researchPanel;
            case QuestStatusAction.QuestMenus.Production:
                return QuestStatusAction.instance._productionPanel;
            case QuestStatusAction.QuestMenus.Inventory:
                return QuestStatusAction.instance._inventoryPanel;
            case QuestStatusAction.QuestMenus.Drone:
                return QuestStatusAction.instance._dronePanel;
        }
    }

    /// <summary>
    /// Records the target and, for RectTransform targets, places the scroll rect indicator at an
    /// offset toward the target that is clamped by element size and mouse sensitivity. The
    /// indicator is hidden when that offset is near zero. Each path ends by restarting the pulse
    /// timing.
    /// </summary>
    public void HighlightUIElement(Component highlightTarget)
    {
        _highlightedElement = highlightTarget;

        var rectTransform = _highlightScrollRect;
        var looksRight = true;
        var looksLeft = false;
        var looksBottom = true;
        var looksUp = false;
        // Targets without a RectTransform only have their pulse timing reset before returning, so
        // the indicator is not positioned for them.
        if (highlightTarget.transform is RectTransform)
        {
            rectTransform = (RectTransform)highlightTarget.transform;
        } else if (highlightTarget.transform is Transform)
        {
            var trans = highlightTarget.transform;
            var dir = trans.position - _highlightCanvas.worldCamera.transform.position;
            dir = _highlightCanvas.worldCamera.transform.InverseTransformDirection(dir);
            looksRight = dir.x > 0.1f;
            looksLeft = dir.x < -0.1f;
            looksBottom = dir.y > 0.1f;
            looksUp = dir.y < -0.1f;
            _highlightPulseStartTime = Time.time;
            _highlightPulseIteration = 0;
            return;
        }

        // Find canvas this rect transform is a child of
        Transform currentParent = rectTransform;
        // The walk starts at the parent, so a Canvas on the element itself is not used. It stops
        // at the first ancestor with a Canvas, and reaching the root without one leaves the field
        // null and logs an error.
        while(currentParent.parent != null)
        {
            currentParent = currentParent.parent;

            _highlightedElementCanvas = currentParent.GetComponent<Canvas>();
            if(_highlightedElementCanvas != null)
            {
                break;
            }
        }

        if(_highlightedElementCanvas == null) { Debug.LogError("Did not find a canvas above " + highlightTarget.name); }

        // Set position
        // First, get as close as we can to getting the UI element on the screen
        // This sets the position to 0
        StartCoroutine(QuestIconDatabase.instance._RepositionForFocus());
        // The indicator stays hidden while its new offset is being worked out below.
        _highlightScrollRect.gameObject.SetActive(false);

        // Calculate angle from the real target
        if(highlightTarget.transform is RectTransform)
        {
            // Beyond 3 units from the centre the angle is asin(1 - 3/x), e.g. x = 6 gives
            // asin(0.5) = 30 degrees. The same magnitude comes from x = -6 on the left side.
            // Within ±3 the angle is 0.
            var horizontalAngle = (Mathf.Abs(looksRight && rectTransform.position.x > 3 ? Mathf.Asin(1 - 3 / rectTransform.position.x) : looksLeft && rectTransform.position.x < -3 ? -Mathf.Asin(1 + 3 / rectTransform.position.x) : 0) * Mathf.Rad2Deg);
            var horizontalAdjacent = Mathf.Abs(rectTransform.position.z);
            var horizontalDif = Mathf.Tan(horizontalAngle * Mathf.Deg2Rad) * horizontalAdjacent;

            // Vertical component of the target's normalised position after rotation by the
            // projectile camera's rotation.
            var verticalDelta = (FLPCameraController.instance.ProjectileCamera.transform.rotation * rectTransform.position.normalized).y;

            // Past the 1/1.8 (about 0.556) threshold toward the bottom, the angle is asin(1 -
            // 0.556/delta), e.g. delta = 1 gives asin(0.444), about 26.4 degrees.
            var verticalAngle = (Mathf.Abs(looksBottom && verticalDelta > 1f / 1.8f ? Mathf.Asin(1 - 1f / 1.8f / verticalDelta) : looksUp && verticalDelta < -1f / 1.8f ? -Mathf.Asin(1 - 1f / 1.8f / verticalDelta) : 0) * Mathf.Rad2Deg);
            var verticalAdjacent = rectTransform.position.z;
            var verticalDif = Mathf.Tan(verticalAngle * Mathf.Deg2Rad) * verticalAdjacent;

            // Half the sum of the indicator's and the target's scaled sizes, e.g. widths of 100
            // and 300 at scale 1 give 200.
            var halfRectTransform = new Vector2(
                (_highlightScrollRect.localScale.x * _highlightScrollRect.sizeDelta.x + rectTransform.localScale.x * rectTransform.sizeDelta.x) / 2,
                (_highlightScrollRect.localScale.y * _highlightScrollRect.sizeDelta.y + rectTransform.localScale.y * rectTransform.sizeDelta.y) / 2);
            
            // This falls apart at about 80 senst
            // We want a fancy formula, which gives me 2%, as usable at 0.1º, and slowing down at 2.2
            var felt = (.1f + Mathf.Pow(Mathf.Max(2.2f, MyInput.GetMouseSensitivity()) - 1.9f, .2f)) / 100f;
            // felt is (0.1 + (max(2.2, sensitivity) - 1.9)^0.2) / 100, about 0.00886 at
            // sensitivity 2.2 or lower and about 0.0162 at 10. The horizontal offset is clamped to
            // ±half.x / scaleX / 2 × felt × |z|, and the vertical limit has no /2 and uses z as it
            // is.
            horizontalDif = Mathf.Min(Mathf.Max(horizontalDif, -halfRectTransform.x / _highlightScrollRect.localScale.x / 2 * felt * horizontalAdjacent), halfRectTransform.x / _highlightScrollRect.localScale.x / 2 * felt * horizontalAdjacent);
            verticalDif = Mathf.Min(Mathf.Max(verticalDif, -halfRectTransform.y / _highlightScrollRect.localScale.y * felt * verticalAdjacent), halfRectTransform.y / _highlightScrollRect.localScale.y * felt * verticalAdjacent);
            
            // Position the highlight in screenspace
            _highlightScrollRect.position = new Vector3(_highlightCanvas.transform.position.x + horizontalDif, _highlightCanvas.transform.position.y + verticalDif, highlightTarget.transform.position.z);
            // Offsets under 0.01 on both axes mean the target needs no pointer, so the indicator
            // stays hidden and only the pulse restarts.
            if (Mathf.Abs(horizontalDif) < 0.01f && Mathf.Abs(verticalDif) < 0.01f)
            {
                _highlightScrollRect.gameObject.SetActive(false);
                StartCoroutine(QuestIconDatabase.instance._RepositionForFocus());

                _highlightPulseStartTime = Time.time;
                _highlightPulseIteration = 0;
                return;
            }

            _highlightScrollRect.gameObject.SetActive(true);
            StartCoroutine(QuestIconDatabase.instance._RepositionForFocus());
        }
        else
        {
            Debug.LogWarning(highlightTarget.GetType() + " should not be used as _highlightElements");
        }

        _highlightPulseStartTime = Time.time;
        _highlightPulseIteration = 0;
    }

    // -------------------------------------------
    //
    //  Saving ============================================================================
    //
    // -------------------------------------------

    public void LoadQuestState(SaveState.QuestTrackingSaveInfo questSave)
    {
        // Load machinesBuiltOverLifetime
        lifetimeMachinesBuilt = questSave.lifetimeMachinesBuilt.ToDictionary();

        // Needs _questsToIds from LateStart, because ValidateQuests and the lookups below index
        // it. Active ids are mapped with GetOldIds and completed ids with GetNewIds.
        var qIds = IdToDatabaseId.GetOldIds(questSave.questIds);
        var qsIds = IdToDatabaseId.GetNewIds(questSave.completedQuestsIds);

        // Put every known quest into unstarted
        unstartedQuestData = new HashSet<int>(Database<QuestData>.Load().Keys);
        
        // Activate and complete saved quests - validate their current state
        // This matters if we've updated the quest list since they saved
        activeQuestIds = new HashSet<int>(qIds);
        // ValidateQuests drops ids that are not in _questsToIds. With its default argument it also
        // empties both wake lists, and that happens on each of the two calls.
        ValidateQuests(activeQuestIds);

        completedQuestIds = new HashSet<int>(qsIds);
        ValidateQuests(completedQuestIds);

        // Need quests with same id to match with objectives
        foreach(int questId in activeQuestIds)
        {
            unstartedQuestData.Remove(questId);

            // Indexed directly, which is valid only because ValidateQuests has already removed
            // unknown ids.
            QuestData qData = _questsToIds[questId];
            
            // Set the stats to the last checkpoint id
            // we can't track checkpoints because we would need a map for each level
            // checkpoint data _will_ start from 0 on each start.
            qData.SetLastCheckpoint(TrackingManager.instance.GetLastCheckpointId());
        }

        // After this loop, unstartedQuestData holds every database key that is neither active nor
        // completed.
        foreach (int questId in completedQuestIds)
        {
            unstartedQuestData.Remove(questId);
        }
        
        // We need to keep the right order of quests to restore the biggest repeat times (and others)
        _shownQuests = questSave.shownQuests.Select(id => DatabaseRemap.RemapOldId(id, out int newId) ? newId : -1).Where(_questsToIds.ContainsKey).Select(ii => _questsToIds[ii]).ToList();



        // Set timestamps
        questStartTimestamps = questSave.questStartTimestamps.ToDictionary();
        // Both timestamp maps are replaced with the saved ones rather than merged.
        questFinishTimestamps = questSave.questFinishTimestamps.ToDictionary();

        // Rebuilds dialogueEntriesPlayed from the saved log and queue so HasDialoguePlayed answers
        // correctly after a load.
        HandleMissingLogEntriesFromOldSaveData(questSave.dialogueSaveInfo.dialogueLogEntries, questSave.dialogueSaveInfo.dialogueQueueEntries);

        // Filter out unstarted from shown
        foreach(var quest in shownQuests.ToList())
        {
            // Iterates over a ToList copy because shownQuests is modified inside the loop. A shown
            // quest that is neither active nor completed is dropped.
            if(IsQuestUnstarted(quest))
            {
                shownQuests.Remove(quest);
            }
        }

        Debug.Log("Loaded quest tracking");
    }

    public void HandleMissingLogEntriesFromOldSaveData(List<SerializableVector3Int> logEntries, List<int> queuedDialogue)
    {
        // The x component of each saved vector is the dialogue entry id, matching how
        // SaveQuestState wraps ids.
        foreach(SerializableVector3Int item in logEntries)
        {
            dialogueEntriesPlayed.Add(item.x);
        }

        foreach(int queuedEntry in queuedDialogue)
        {
            // Queued entries are looked up asynchronously. Each is marked played only once its
            // query resolves, using the first item of the loaded narrative data.
            Database<NarrativeData>.Query(queuedEntry).Then(entryData => { DialogueEntryPlayed(entryData._items[0]); });
        }
    }

    public void SaveQuestState(SaveState.QuestTrackingSaveInfo questSave)
    {
        // Quest sets are saved as plain id lists in set enumeration order.
        questSave.questIds = activeQuestIds.ToList();
        questSave.completedQuestsIds = completedQuestIds.ToList();
        // Shown quests are saved in display order as database indices. LoadQuestState remaps them
        // and keeps that order.
        questSave.shownQuests = shownQuests.Select(q => PlayerQuestDatabase.instance.GetQuestDataIndex(q)).ToList();

        questSave.lifetimeMachinesBuilt = SerializableDictionary<int, int>.FromDictionary(lifetimeMachinesBuilt);
        
        // Timestamps
        questSave.questStartTimestamps = SerializableDictionary<int, int>.FromDictionary(questStartTimestamps);
        questSave.questFinishTimestamps = SerializableDictionary<int, int>.FromDictionary(questFinishTimestamps);
        // Both dialogue lists are cleared before refilling so that repeated saves into the same
        // object do not accumulate entries.
        questSave.dialogueSaveInfo.dialogueQueueEntries.Clear();
        questSave.dialogueSaveInfo.dialogueLogEntries.Clear();

        foreach(int dialogueEntryIndex in dialogueEntriesPlayed)
        {
            questSave.dialogueSaveInfo.dialogueLogEntries.Add(new SerializableVector3Int(dialogueEntryIndex));
        }

        // Every entry still scheduled for audio is saved as queued, and on load it counts as
        // played once its data resolves.
        foreach(ScheduledAudioClip scheduledClip in NarrativeDataManager.instance.audioSchedules)
        {
            int entryId = scheduledClip.narrativeEntry.GetId();
            questSave.dialogueSaveInfo.dialogueQueueEntries.Add(entryId);
        }

        Debug.Log("Saved quest tracking");
    }

    public static List<SerializableVector3Int> DictionaryToSerializedVector3List(in Dictionary<int, int> dictionary)
    {
        // Each pair becomes one vector built from the key and value, e.g. {3: 10} is passed as (3,
        // 10). The list is sized up front to the dictionary's count.
        List<SerializableVector3Int> wrappedUniqueIds = new List<SerializableVector3Int>(dictionary.Count);
        foreach(KeyValuePair<int, int> pair in dictionary)
        {
            wrappedUniqueIds.Add(new SerializableVector3Int(pair.Key, pair.Value));
        }

        return wrappedUniqueIds;
    }

    // Since this happens during Update, we might be too late and the ResourceInfo object was already incremented.
    // We copy the ResourceInfo since it is a struct - not a reference.
    // Apply the change to the copied object to have an accurate count.
    public void OnInserterActivity(ref InserterInstance activeInstance)
    {
        // The giving side is recorded when the source has a machine type and the progress widget
        // exists. The taking side is recorded separately under the matching conditions for the
        // target type.
        MachineTypeEnum machineType = activeInstance.GetMachineTypeSource();

        if(activeInstance.source.currentType != MachineTypeEnum.NONE && radial_progress_inserter.instance)
        {
            ResourceInfo giveResInfo = activeInstance.GetGivingResourceInfo();
            // Since giveResInfo is a copy, subtracting take_progress changes only the count
            // recorded here, e.g. 12 owned with a take progress of 2 records 10.
            giveResInfo.nrOwned -= radial_progress_inserter.instance.take_progress;

            if(!resourceDepositedCount.TryGetValue(machineType, out HashSet<ResourceAmountPair> givenResources))
            {
                givenResources = new HashSet<ResourceAmountPair>();
                resourceDepositedCount[machineType] = givenResources;
            }
            // Stores the adjusted count as a new pair under the source machine type, creating that
            // type's set the first time.
            givenResources.Add(new ResourceAmountPair(giveResInfo.uniqueId, giveResInfo.nrOwned));

            insertersThatGaveResourcesThisFrame.Add(activeInstance);

            if(activeInstance.model.machineType == MachineTypeEnum.FILTER_INSERTER)
            {
                filterInsertersSetThisFrame.Add(giveResInfo.uniqueId);
            }

            if(activeInstance.source.logic.type == LogicUnit.Type.TYPES)
            {
                // A parsed type is added as a bit mask, e.g. type 3 adds 1 << 3 = 8 to
                // filterInsertersSetThisFrame. An unparsable value leaves targetType at -1 and
                // adds no mask.
                var targetType = int.TryParse(activeInstance.source.data, out int t) ? t : -1;
                PlayerQuestSystem.instance.insertersThatGaveResourcesThisFrame.Add(new InserterInstance() { type = t, techType = new Pair<int, int>(-1, -1) });

                if(targetType != -1)
                    filterInsertersSetThisFrame.Add(1 << targetType);
            }
        }

        MachineTypeEnum takenFromType = activeInstance.GetMachineTypeTarget();
        if(activeInstance.source.targetType != MachineTypeEnum.NONE && radial_progress_inserter.instance)
        {
            // Mirrors the giving side, with the copy reduced by give_progress and recorded under
            // the target machine type.
            ResourceInfo takenResInfo = activeInstance.GetTakingResourceInfo();
            takenResInfo.nrOwned -= radial_progress_inserter.instance.give_progress;

            if(!resourceDepositedCount.TryGetValue(takenFromType, out HashSet<ResourceAmountPair> takenResources))
            {
                takenResources = new HashSet<ResourceAmountPair>();
                resourceDepositedCount[takenFromType] = takenResources;
            }
            takenResources.Add(new ResourceAmountPair(takenResInfo.uniqueId, takenResInfo.nrOwned));

            insertersThatTookResourcesThisFrame.Add(activeInstance);
        }
    }
    //
    // Thresher and Planter
    //
    public void OnPlanterActivity(ref PlanterInstance activeInstance)
    {
        // Acts only when the source has a valid id and a machine type. A harvester counts one
        // threshed plant, while a planter marks its current resource as growing this frame and
        // records one growth.
        if(activeInstance.source.id != BuilderInfo.TYPE_INVALID && activeInstance.source.currentType != MachineTypeEnum.NONE)
        {
            ResourceInfo giveResInfo = new ResourceInfo(activeInstance.nrCollected, activeInstance.source.id, activeInstance.source.dataGiven);

            // Thresher 
            if(activeInstance.source.currentType == MachineTypeEnum.HARVESTER)
            {
                // Thresher a single plant and tell the Thresher Quests
                OnThreshPlant(giveResInfo, 1);
            }
            if(activeInstance.source.currentType == MachineTypeEnum.PLANTER)
            {
                ResourceInfo sourceResource = activeInstance.source.GetCurrentResourceInfo();

                plantsGrowingThisFrame.Add(sourceResource.uniqueId);
                OnGrowPlant(sourceResource.uniqueId);
            }
        }
    }
}
