/*
 * Holds the game's design data as an editor-made asset and builds the lookup tables that crafting
 * and UI code query at runtime. InitRecipeData reads the resource and recipe lists to fill
 * id-indexed arrays: recipes grouped by output, thresher and planter recipes by input or output, a
 * recipe-by-id table and static fuel flags. SetupSmelterRecipeDictionary groups smelter and blast
 * smelter recipes by first ingredient for the ingredient-matching queries. Because it first calls
 * ClearLookups, which also nulls the requirement and speaker tables, it has to run before
 * SetupRecipeRequirementLookup and SetupSpeakerInfoLookup. Several queries hand back one shared
 * list that is cleared on the next call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using Mirror;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.TextCore;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "GameDefines", menuName = "Defines/Game Defines", order = 1)]
public partial class GameDefines : ScriptableObject
{
    #region STATICS

        public const string ASSET_PATH = "Assets/Prefabs/GameDefines.asset";

        /// <summary>
        /// Indexed by resource id and sized to the highest id plus one by InitRecipeData. It is
        /// static, so every GameDefines instance reads the flags from the most recent build.
        /// </summary>
        [NonSerialized]
        public static bool[] _isFuelCheck;
        /// <summary>
        /// One more than the highest resource id seen by InitRecipeData, so it works as the length
        /// of arrays indexed by resource id.
        /// </summary>
        [NonSerialized]
        public static int _topResId;
        /// <summary>
        /// One more than the highest recipe id seen by InitRecipeData, the recipe-id counterpart of
        /// _topResId.
        /// </summary>
        [NonSerialized]
        public static int _topRecipeId;
        #endregion

    #region Header Categories
    [Header("Sub Defines")]
    public BuildSystemDefines buildSystem;
    
    public BuildVersionSetting versionSetting;
    public SourceControlVersionData sourceControlData;
    // --------------------------------------------------------------
    [Header("CSV-driven data")]
    
    [Tooltip("All the possible resource types that can be encountered in the game. This is " +
             "automatically populated with all ResourceInfo objects in the Resources folder " +
             "whenever CSV's are imported." )]
    public List<ResourceInfo> resources;
    
    public List<BuilderInfo> buildableResources;

    [Tooltip("All the tech tree unlocks in the game. This is " +
             "automatically populated with all Unlock objects in the Resources folder " +
             "whenever CSV's are imported." )]
    public List<Unlock> unlocks;

    [Tooltip("All the global upgrades in the game. This is " +
             "automatically populated with all UpgradeInfo objects in the Resources folder " +
             "whenever CSV's are imported.")]
    public List<UpgradeInfo> upgrades;
    
    [Tooltip("All the narrative database entries in the game. This is " +
             "automatically populated with all NarrativeEntryData objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<NarrativeEntryData> narrativeEntries;
    
    
    [Tooltip("All the databank entries in the game. This is " +
             "automatically populated with all DatabankEntryData objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<DatabankEntryData> databankEntries;
    
    [Tooltip("All the databank categories in the game. This is " +
             "automatically populated with all DatabankCategoryData objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<DatabankCategoryData> databankCategories;

    [Tooltip("All the knowledge panel entries in the game. This is " +
             "automatically populated with all KnowledgePanelEntryData objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<KnowledgePanelEntryData> knowledgePanelEntries;
    
    [Tooltip("All the key item data entries in the game. This is " +
             "automatically populated with all KeyItemData objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<KeyItemData> keyItemEntries;

    [Tooltip("All the schematics header type entries in the game. This is " +
             "automatically populated with all SchematicsHeader objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<SchematicsHeader> schematicsHeaderEntries;
    
    [Tooltip("All the schematics sub-header type entries in the game. This is " +
             "automatically populated with all SchematicsSubHeader objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<SchematicsSubHeader> schematicsSubHeaderEntries;
    
    [Tooltip("All the schematics recipe data entries in the game. This is " +
             "automatically populated with all SchematicsRecipeData objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<SchematicsRecipeData> schematicsRecipeEntries;
    
    [Tooltip("All the resource gate requirement data entries in the game. This is " +
             "automatically populated with all GatedDoorConfiguration objects in the CSVs folder " +
             "whenever CSV's are imported." )]
    public List<GatedDoorConfiguration> gatedDoorConfigurations;
    
    [Header("Shared data")]
    
    [Tooltip("List of production terminal configurations. NOT imported by CSV's")]
    public List<ProdTerminalConfig> prodTerminalConfigs;
    
    public VoxelMaterial transitionVoxelMaterial;

    public KeyItemData paladinKeyItem;

    public ResourceInfo zipGrinderResource;
    public Unlock cheatUnlock;

    [Header("Common sprites")]
    public List<Sprite> techCategorySprites;
    
    // --------------------------------------------------------------
    [Header("Resource Sprite Array")]
    public SpriteArray resourceSpriteArray;
    public GPUInstancer.GPUInstancerPrefabPrototype conveyorResourceMapMarkerPrototype;
    // --------------------------------------------------------------
    // --------------------------------------------------------------
    [Header("Pooled prefabs")]
    
    public TransitBatchVisuals transitBatchPrefab;
    public PowerCable powerCablePrefab;
    
    public List<PlantMeshes> plantMeshes;
    public List<PooledParticleData> pooledParticleData;
    public List<PooledBuildEffectData> pooledBuildEffectData;
    public List<HologramPreviewData> hologramPreviewData;
    public Material scanEffectMaterial;
    // --------------------------------------------------------------
    
    #endregion
    
    #region Snapping system 
    
    [NonSerialized]
    public int unlockIndex;
    
    [Header("Snap Data")]
    
    public List<string> snapLayers;
    public BoxCollider snapBoxPrefab;
    
    #endregion

    #region Balance Values
    
    [Header("Global Balance values")]
    
    public float playerCraftingSpeed;
    public float playerSmeltingSpeed;
    public int memoryTreeCoreInventoryLimit;
    public int inserterFuelLimit;
    public int inserterInputLimit;
    public int productionOutputLimit;
    
    [Tooltip("How long time (in terms of cycles) will a stack inserter wait for the next matching resource before it will turn back early")]
    public float stackInserterWaitTimeInCycles;
    
    [Tooltip("How long (in seconds) will it take the player to scan tech they've already unlocked")]
    public float fastScanDuration;
    
    [Tooltip("How far can the player place HVC without any length upgrades.\nAny length upgrades will override this value.")]
    public int baseHVCLength;
    
    [Tooltip("How far can the player place Monorail Cables without any length upgrades.\nAny length upgrades will override this value.")]
    public int baseMonorailCableLength;
    public List<int> coreActivationEnergyCosts;
    
    [Tooltip("This number should be a multiple of 8 to make things less confusing for players")]
    public int baseEncumbranceSlotCount;
    #endregion
    
    #region Save System

    [Header("Custom Save Information")] 
    public List<CustomSaveInfo> customSaves;

    [Header("Speaker Info")] 
    public List<SpeakerInfo> speakerInfo; 
    #endregion

    #region UI

    [Header("Interactable Prompt Override")] 
    public List<string> buttonPromptOverrideText;
    
    
    [Header("Default Textures")] 
    public Texture defaultWhiteTexture;
    public Texture defaultBlackTexture;
    public Texture defaultNormalTexture;
    #endregion
    
    #region Lookup Tables

    /// <summary>
    /// Keyed by the id of a recipe's first ingredient and filled by SetupSmelterRecipeDictionary. A
    /// recipe whose ingredients are [5, 7] is listed only under key 5.
    /// </summary>
    public Dictionary<int, List<SchematicsRecipeData>> _smelterRecipeLookup;
    public Dictionary<int, List<SchematicsRecipeData>> _blastSmelterRecipeLookup;
    /// <summary>
    /// Per crafting method, one id list per recipe in list order. SetupRecipeRequirementLookup
    /// empties earlier lists that disagree with a later recipe at a shared position.
    /// </summary>
    public Dictionary<CraftingMethod, List<List<int>>> _recipeRequirementLookup;
    
    /// <summary>
    /// Reused result lists. Each query clears and refills one, so a caller holding the returned
    /// list sees it change on the next call.
    /// </summary>
    public List <SchematicsRecipeData> _cachedFoundSmelterRecipes;
    public List <SchematicsRecipeData> _cachedFoundBlastSmelterRecipes;
    
    public List <SchematicsRecipeData> _cachedRecipesForTierAndMethod;
    
    /// <summary>
    /// A one-slot ingredient list, reused so single-ingredient queries can call the list-based
    /// matchers without allocating.
    /// </summary>
    public List<int> _cachedSingleIngredientLookup;
    
    /// <summary>
    /// Indexed directly by recipe id. Ids with no recipe leave null gaps.
    /// </summary>
    public SchematicsRecipeData[] _cachedRecipeLookupArray;

    /// <summary>
    /// Recipe ids indexed by resource id, with -1 where no recipe applies. The Get*Recipe* methods
    /// resolve them through _cachedRecipeLookupArray.
    /// </summary>
    public int[] _cachedThresherRecipesLookupByResId;
    public int[] _cachedPlanterRecipesLookupByInputId;
    public int[] _cachedPlanterRecipesLookupByOutputId;
    
    /// <summary>
    /// Indexed by output resource id. Each slot is null or the same list object InitRecipeData
    /// sorts, so these slots end up holding the sorted order.
    /// </summary>
    public List<SchematicsRecipeData>[] _cachedSmelterRecipesLookupByOutputId;
    public List<SchematicsRecipeData>[] _cachedAssemblerRecipesLookupByOutputId;
    public List<SchematicsRecipeData>[] _cachedBlastSmelterRecipesLookupByOutputId;
    
    /// <summary>
    /// Keyed by thresher output id. Each value holds exactly one recipe: the last thresher recipe
    /// in list order that yields that output.
    /// </summary>
    public Dictionary<int, List<SchematicsRecipeData>> _threshableItemsLookupByOutputId;

    /// <summary>
    /// For each crafting method, the BuilderInfo of each output resource that received a
    /// multi-ingredient recipe of that method, added once per output.
    /// </summary>
    public Dictionary<CraftingMethod, List<BuilderInfo>> _craftMachinesByType;

    public Dictionary <NarrativeEntryData.Speaker, SpeakerInfo> _speakerInfoLookup;
    /// <summary>
    /// Keyed by frequency. SetupFrequencyInfoLookup fills it from frequencyInfo.
    /// </summary>
    public Dictionary <int, PlayerOmniseeker.SeekInfo>      _frequencyLookup;
    

    
    #endregion

    #region Research Types
    public Dictionary<ResearchCoreDefinition.CoreType, ResearchCoreDefinition> researchCoreToTypes;

    /// <summary>
    /// The two arrays form a two-way link between a recipe id and a resource id, with -1 meaning no
    /// link. The first is sized by recipe count, the second by resource count.
    /// </summary>
    public int[] _displayResourceAssociatedWithRecipe;
    public int[] _recipeAssociatedWithDisplayResource;
    
    /// <summary>
    /// BuilderInfo components of power resources whose function type is PowerConnect. It is rebuilt
    /// on each InitRecipeData run.
    /// </summary>
    [NonSerialized]
    public List<BuilderInfo> powerConduitInfos;
    #endregion

    #region Solar Link
    [Header("Solar Entities")]
    public int crystalAngleEffect;
    #endregion
    [Header("String Replace Patterns")]
    public StringPatternsList patternsList;

    [Tooltip("Random Strings to replace for redacted text fields")]
    [SerializeField]
    public String[] randomText;
    
    [Header("Frequency Info")] 
    public int machineFragmentFrequency;
    public Sprite machineFragmentSprite;
    public int upgradeModuleFragmentFrequency;
    public Sprite upgradeModuleSprite;
    /// <summary>
    /// SetupFrequencyInfoLookup appends two fragment entries to this list before building the
    /// lookup from it.
    /// </summary>
    public List<PlayerOmniseeker.SeekInfo> frequencyInfo;

    [Header("Upgradable Fuel")] 
    public ResourceInfo bioFuel;

    #region Port Prefabs
    [Header("Port GPUIs")]
    
    public GameObject inserterPortPrefab;
    public GameObject axlePortPrefab;
    public GameObject highVoltageCablePortPrefab;
    #endregion
    
    #region Exosuit
    [Header("M.O.L.E")]
    [Range(0f, 1f)]
    [Tooltip("What percent of the affected voxels by the MOLE will spawn particles.\nNote that when the mole does 12x12 it's 12x12x12=1,728!")]
    public float MoleVXFBrokenVoxelPercent;
    #endregion
    
    [Header("Resource Text Icon Sprite Asset Settings")]
    public GlyphMetrics defaultGlyphMetrics;
    public GlyphRect defaultGlyphRect;
    public float       defaultGlyphScale;
    
    #region UI
    [Header("UI")]
    public float errorShakeDuration;
    public float textShakeIntensity;
    public float UIElementsShakeIntensity;
    public AnimationCurve errorShakeCurve;
    #endregion 
    
    /// <summary>
    /// Input ids of the thresher recipes kept in _threshableItemsLookupByOutputId.
    /// </summary>
    [NonSerialized]
    public HashSet<int> thresherRecipeInputs;
    
    #region Singleton
    /// <summary>
    /// Written by code outside this class. The instance getter reads it.
    /// </summary>
    public static GameDefines _instance;

    /// <summary>
    /// True only when the index is within customSaves and that slot holds an entry. An index of -1
    /// or one equal to Count returns false without indexing.
    /// </summary>
    public bool ValidCustomSaveIndex(int index)
    {
        return index >= 0 && index < customSaves.Count && customSaves[index] != null;
    }

    /// <summary>
    /// Picks an entry of randomText from a random fraction. The index parameter takes no part in
    /// the choice. randomText needs at least one entry, since an empty array still yields index 0.
    /// </summary>
    public string GetRandomData(int index)
    {
        // Random.Range with ints excludes the upper bound, so numInt runs from 0 to 999.
        var numInt = Random.Range(0, 1000);
        var str = String.Format("0.{0}", numInt.ToString());
        // The integer becomes the digits after "0.", not a thousandth. For example 5 gives 0.5, 42
        // gives 0.42 and 999 gives 0.999. The invariant culture keeps the dot parsing as a decimal
        // point on any locale.
        var num = Single.Parse(str, CultureInfo.InvariantCulture);
        // The fraction stays below 1, so the index stays below Length. With 4 entries, 0.75
        // truncates to index 3 and 0.42 to index 1.
        var idx = (int) (randomText.Length * num);
        return randomText[idx];
    }
    
    public static GameDefines instance
    {
        get
        {
            // Debug.Assert only logs when the field is unset, so the getter still returns null in
            // that case.
            Debug.Assert(_instance != null);
            return _instance;
        }
    }

    [ContextMenu("InitRuntimeData")]
    public void InitRuntimeData()
    {
        InitRecipeData();
    }

    /// <summary>
    /// Builds every id-indexed recipe table from resources and schematicsRecipeEntries. Several
    /// steps rely on resources holding each resource at the list index equal to its id, because
    /// they index resources by id. The working arrays are sized by resources.Count while the final
    /// tables are sized by the highest id plus one.
    /// </summary>
    public void InitRecipeData()
    {
        _cachedRecipesForTierAndMethod = new List<SchematicsRecipeData>();
        _cachedFoundBlastSmelterRecipes = new List<SchematicsRecipeData>();
        _cachedFoundSmelterRecipes = new List<SchematicsRecipeData>();
        
        // Both arrays start at -1, meaning no display link, until MarkRecipeForDisplayResource
        // fills them.
        _recipeAssociatedWithDisplayResource = new int[resources.Count];
        _displayResourceAssociatedWithRecipe = new int[schematicsRecipeEntries.Count];
        
        for (var i = 0; i < resources.Count; i++)
        {
            _recipeAssociatedWithDisplayResource[i] = -1;
        }

        for (var i = 0; i < schematicsRecipeEntries.Count; i++)
        {
            _displayResourceAssociatedWithRecipe[i] = -1;
        }
        
        // Temporary tables indexed by resource id. Smelter, assembler and blast smelter recipes
        // are grouped by output id; thresher recipes are stored by input; planter recipes are
        // stored by seed and by output.
        var smelteryRecipeArray = new List<SchematicsRecipeData>[resources.Count];
        var assemblerRecipeArray = new List<SchematicsRecipeData>[resources.Count];
        var blastSmelteryRecipeArray = new List<SchematicsRecipeData>[resources.Count];
        var thresherRecipeArray = new SchematicsRecipeData[resources.Count];
        var planterRecipeArray = new SchematicsRecipeData[resources.Count];
        var planterOutputRecipeArray = new SchematicsRecipeData[resources.Count];

        // Thresher recipes by output id.
        var thresherSet = new Dictionary<int, SchematicsRecipeData>();
        
        // Rebuilt from scratch so a repeat run does not duplicate conduits or machines.
        powerConduitInfos = new List <BuilderInfo>();
        _craftMachinesByType = new Dictionary<CraftingMethod, List<BuilderInfo>>();
        
        for (var i = 0; i < resources.Count; i++)
        {
            smelteryRecipeArray[i] = null;
            blastSmelteryRecipeArray[i] = null;
            thresherRecipeArray[i] = null;
            planterRecipeArray[i] = null;
            planterOutputRecipeArray[i] = null;
            assemblerRecipeArray[i] = null;
        }

        var maxResId = 0;
        var maxRecipeId = 0;
        
        // The first pass finds the highest resource id, which sizes the fuel flags, and collects
        // power conduits. A PowerConnect resource without BuilderInfo is only logged and skipped.
        foreach (var resource in resources)
        {
            maxResId = Mathf.Max(resource.id, maxResId);
            
            if (resource.resourceType == ResourceType.Power && 
                resource.resourceFunctionType == ResourceFunctionType.PowerConnect)
            {
                var builderInfo = resource.GetComponent<BuilderInfo>();
                if(builderInfo != null)
                    powerConduitInfos.Add(builderInfo);
                else
                    Debug.LogError($"No builderInfo for power conduit {resource.name} found.");
            }
        }

        // The fuel flags are set in the order recipes appear, so later recipes can undo earlier
        // ones. A seed marked as smelter fuel and then used by a planter ends up false. A smelter
        // fuel listed after the planter recipe that cleared it ends up true again.
        _isFuelCheck = new bool[maxResId+1];
        
        // The zip grinder resource counts as fuel before any recipe is read, though a later
        // planter recipe using it as seed or output can still clear it.
        _isFuelCheck[zipGrinderResource.id] = true;

        // The second pass tracks the highest recipe id and files each recipe by its crafting
        // method. Methods without a case are only counted toward the highest id.
        foreach (var recipe in schematicsRecipeEntries)
        {
            maxRecipeId = Mathf.Max(recipe.id, maxRecipeId);
            var crafterData = resources[recipe.output.id];

            switch (recipe.craftType)
            {
                case CraftingMethod.Smelter:
                    // Smelter, assembler and blast smelter recipes are grouped under their output
                    // id, so one output can gather several recipes.
                    AddToRecipeList(recipe, recipe.output.id, smelteryRecipeArray);
                    // A smelter recipe's fuel, when present, is flagged so IsResIdFuel reports it.
                    if(recipe.fuel != null)
                        _isFuelCheck[recipe.fuel.id] = true;
                    break;
                case CraftingMethod.Assembler:
                    AddToRecipeList(recipe, recipe.output.id, assemblerRecipeArray);
                    break;
                case CraftingMethod.BlastSmelter:
                    AddToRecipeList(recipe, recipe.output.id, blastSmelteryRecipeArray);
                    break;
                case CraftingMethod.Thresher:

                    // This checks whether some planter recipe already read earlier grows the
                    // thresher's input. A match is only logged and the thresher recipe is still
                    // stored.
                    var planterRecipe = planterOutputRecipeArray[recipe.ingredients[0].id];
                    
                    if (planterRecipe != null)
                    {
                        
                        Debug.LogWarning($"Plant {resources[recipe.output.id].resourceName}:{recipe.output.id}" +
                                         $"produces the same resource as the seed" +
                                         $"{resources[recipe.ingredients[0].id].resourceName}:{recipe.ingredients[0].id}." +
                                         $"This can result in infinite loop shenanigans!!");
                    }
                    
                    // Each slot is last-write-wins. A later thresher recipe with the same output
                    // replaces the earlier one here, and one with the same first ingredient
                    // replaces it in the input table.
                    thresherSet[recipe.output.id] = recipe;
                    thresherRecipeArray[recipe.ingredients[0].id] = recipe;
                    break;
                case CraftingMethod.Planter:
                    // Seeds and plant outputs are cleared from the fuel flags, so resources grown
                    // by a planter report as non-fuel unless a later smelter recipe flags them
                    // again.
                    if (_isFuelCheck[recipe.ingredients[0].id])
                        _isFuelCheck[recipe.ingredients[0].id] = false;

                    _isFuelCheck[resources[recipe.output.id].id] = false;

                    // This checks whether an earlier thresher recipe takes the plant output as its
                    // input. A match only logs a warning, and the planter recipe is still stored.
                    var thresherRecipe = thresherRecipeArray[recipe.output.id];

                    if (thresherRecipe != null)
                    {
                        Debug.LogWarning($"Seed {resources[recipe.ingredients[0].id].resourceName}:{recipe.ingredients[0].id}" +
                                         $"produces the same resource as the plant output" +
                                         $"{resources[recipe.output.id].resourceName}:{recipe.output.id}.", null);
                    }
                    
                    // planter recipes are special.
                    // they're stored by seed
                    planterRecipeArray[recipe.ingredients[0].id] = recipe;
                    
                    // they're also stored by output for quicker lookup via planter views
                    planterOutputRecipeArray[recipe.output.id] = recipe;
                    break;
                default: break;
            }
        }

        // With ids 0, 3 and 7, _topResId becomes 8, so id 7 is a valid index.
        _topResId = maxResId + 1; // make room for sparse array
        _topRecipeId = maxRecipeId + 1;
        
        _threshableItemsLookupByOutputId =  new Dictionary<int, List<SchematicsRecipeData>>();
        thresherRecipeInputs = new HashSet<int>();
        
        // These arrays share list objects with the temporary ones. The sorting below therefore
        // also reorders what the cached tables hold, even though the references were copied first.
        _cachedSmelterRecipesLookupByOutputId = new List<SchematicsRecipeData>[_topResId];
        _cachedAssemblerRecipesLookupByOutputId = new List<SchematicsRecipeData>[_topResId];
        _cachedBlastSmelterRecipesLookupByOutputId = new List<SchematicsRecipeData>[_topResId];
        
        for (var i = 0; i < _topResId; i++)
        {
            _cachedSmelterRecipesLookupByOutputId[i] = smelteryRecipeArray[i];
            _cachedAssemblerRecipesLookupByOutputId[i] = assemblerRecipeArray[i];
            _cachedBlastSmelterRecipesLookupByOutputId[i] = blastSmelteryRecipeArray[i];

            // The comparer first orders by ingredient count, then ingredient ids, then output id.
            // The stable time sort then makes time per output the main key, with that order
            // breaking ties.
            if (smelteryRecipeArray[i] != null)
            {
                smelteryRecipeArray[i].Sort(AssemblerRecipeSortFunction);
                SortRecipesByTimePerOutput(smelteryRecipeArray[i]);
            }
            
            if (assemblerRecipeArray[i] != null)
            {
                assemblerRecipeArray[i].Sort(AssemblerRecipeSortFunction);
                SortRecipesByTimePerOutput(assemblerRecipeArray[i]);
            }
            
            if (blastSmelteryRecipeArray[i] != null)
            {
                blastSmelteryRecipeArray[i].Sort(AssemblerRecipeSortFunction);
                SortRecipesByTimePerOutput(blastSmelteryRecipeArray[i]);
            }
        }
  
        // Every slot starts at -1, and only resources with a matching recipe get a recipe id.
        _cachedThresherRecipesLookupByResId = new int[_topResId];
        _cachedPlanterRecipesLookupByInputId = new int[_topResId];
        _cachedPlanterRecipesLookupByOutputId = new int[_topResId];

        for (var i = 0; i < _topResId; i++)
        {
            _cachedThresherRecipesLookupByResId[i] = -1;
            _cachedPlanterRecipesLookupByInputId[i] = -1;
            _cachedPlanterRecipesLookupByOutputId[i] = -1;
            
            if(thresherRecipeArray[i] != null)
                _cachedThresherRecipesLookupByResId[i] = thresherRecipeArray[i].id;
            
            if(planterRecipeArray[i] != null)
                _cachedPlanterRecipesLookupByInputId[i] = planterRecipeArray[i].id;
            
            if(planterOutputRecipeArray[i] != null)
                _cachedPlanterRecipesLookupByOutputId[i] = planterOutputRecipeArray[i].id;

            // thresherSet is keyed by output id, as this table is.
            if (thresherSet.TryGetValue(i, out var thresherOutputRecipe))
            {
                // Each list holds a single recipe, and the seed id goes into thresherRecipeInputs.
                var threshableIdList = new List<SchematicsRecipeData>();
                threshableIdList.Add(thresherOutputRecipe);
                _threshableItemsLookupByOutputId[i] = threshableIdList;
                thresherRecipeInputs.Add(thresherOutputRecipe.ingredients[0].id);
            }
        }
        
        // Sized by the highest recipe id plus one, so sparse ids leave null slots instead of
        // shifting entries.
        _cachedRecipeLookupArray = new SchematicsRecipeData[maxRecipeId+1];
        
        foreach (var recipe in schematicsRecipeEntries)
        {
            _cachedRecipeLookupArray[recipe.id] = recipe;
        }
    }

    /// <summary>
    /// Comparison for List.Sort. Fewer ingredients come first, then the first differing ingredient
    /// id decides, then the output id. For example [2] sorts before [1, 5], and [1, 5] before [1,
    /// 6].
    /// </summary>
    public static int AssemblerRecipeSortFunction(SchematicsRecipeData x, SchematicsRecipeData y)
    {
        if (x.ingredients.Count != y.ingredients.Count)
        {
            if (x.ingredients.Count < y.ingredients.Count)
                return -1;

            if (x.ingredients.Count > y.ingredients.Count)
                return 1;
        }

        // At this point both counts are equal, so the minimum is that shared count.
        var minIngredientCount = Mathf.Min(x.ingredients.Count, y.ingredients.Count);

        for (var i = 0; i < minIngredientCount; i++)
        {
             var compareIngredients = x.ingredients[i].id.CompareTo(y.ingredients[i].id);
             if(compareIngredients != 0)
                 return compareIngredients;
        }

        // then sort by output
        return x.output.id.CompareTo(y.output.id);
    }

    /// <summary>
    /// Orders recipes by crafting time per output item, fastest first. The sort is stable, so
    /// recipes with equal times keep their earlier order.
    /// </summary>
    public static void SortRecipesByTimePerOutput(List<SchematicsRecipeData> recipes)
    {
        // Insertion sort: each recipe moves left past every earlier recipe with a strictly greater
        // time. For example times [3, 1, 3, 2] become [1, 2, 3, 3], and the two 3s keep their
        // relative order because equal times never move past each other.
        for (var i = 1; i < recipes.Count; i++)
        {
            var recipe = recipes[i];
            var j = i - 1;

            while (j >= 0 && recipes[j].timePerOutput > recipe.timePerOutput)
            {
                recipes[j + 1] = recipes[j];
                j--;
            }

            recipes[j + 1] = recipe;
        }
    }
    
    
    /// <summary>
    /// Files one recipe into the slot for its output id. Only the first multi-ingredient recipe
    /// that creates a slot registers the output's BuilderInfo under the recipe's craft type, so
    /// later recipes for the same output add no machine.
    /// </summary>
    public void AddToRecipeList(SchematicsRecipeData recipe, int index, List<SchematicsRecipeData>[] sparseRecipeArray)
    {
        // means its a single ingredient recipe
        if (recipe.ingredients.Count == 0)
        {
            // A recipe with no ingredients replaces the whole slot with a new one-element list,
            // dropping recipes filed there earlier.
            sparseRecipeArray[index] = new List<SchematicsRecipeData>();
            sparseRecipeArray[index].Add(recipe);
        }
        else
        {
            if (sparseRecipeArray[index] == null)
            {
                sparseRecipeArray[index] = new List<SchematicsRecipeData>();
                if (!_craftMachinesByType.TryGetValue(recipe.craftType, out var machines))
                {
                    machines = new List<BuilderInfo>();
                    _craftMachinesByType.Add(recipe.craftType, machines);
                }
                // The machine is the BuilderInfo on the output resource, found by using the output
                // id as an index into resources. A resource without that component adds null.
                machines.Add(resources[recipe.output.id].GetComponent<BuilderInfo>());
            }

            sparseRecipeArray[index].Add(recipe);
            
        }
    }

    /// <summary>
    /// With the default tier this only reports whether any thresher recipe yields the resource.
    /// With a tier given it also requires that recipe's minTier to be at most the tier. For example
    /// minTier 2 passes for tier 3 and fails for tier 1.
    /// </summary>
    public bool IsResourceThreshable(int resId, int machineTier = int.MaxValue)
    {
        var threshableRecipesFound = _threshableItemsLookupByOutputId.TryGetValue(resId, out var recipeList);
        
        if (machineTier == int.MaxValue)
            return threshableRecipesFound;

        if (!threshableRecipesFound) return false;

        // The list built by InitRecipeData holds exactly one recipe, so checking index 0 covers
        // it.
        return recipeList[0].minTier <= machineTier;
    }

    public bool TryGetCoreDefinitionForType(ResearchCoreDefinition.CoreType coreType, out ResearchCoreDefinition researchCoreDefinition)
    {
        return researchCoreToTypes.TryGetValue(coreType, out researchCoreDefinition) ;
    }

    /// <summary>
    /// Returns the linked recipe id, or -1 when none was marked. The index must be below the
    /// resource count.
    /// </summary>
    public int GetRecipeForDisplayResource(int resId)
    {
        if (_recipeAssociatedWithDisplayResource[resId] != -1)
            return _recipeAssociatedWithDisplayResource[resId];
        else
            return -1;
    }

    /// <summary>
    /// Links both directions and overwrites any earlier link, without clearing the old partner's
    /// entry. After Mark(3, 10) then Mark(4, 10), resource 10 points to recipe 4 while recipe 3
    /// still points to resource 10.
    /// </summary>
    public void MarkRecipeForDisplayResource(int recipeId, int resId)
    {
        _displayResourceAssociatedWithRecipe[recipeId] = resId;
        _recipeAssociatedWithDisplayResource[resId] = recipeId;
    }

    /// <summary>
    /// Appends the linked resource to the caller's list and returns true, or leaves the list
    /// untouched and returns false when there is no link.
    /// </summary>
    public bool GetDisplayResourcesForRecipe(int recipeId, List<ResourceInfo> associatedResources)
    {
        var resId = _displayResourceAssociatedWithRecipe[recipeId];

        if (resId != -1)
        {
            associatedResources.Add(resources[resId]);
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Uses the dictionary indexer, so a method that received no machine in InitRecipeData throws
    /// KeyNotFoundException.
    /// </summary>
    public List<BuilderInfo> GetMachinesForCraftingType(CraftingMethod method)
    {
        return _craftMachinesByType[method];
    }
    
    
    /// <summary>
    /// Writes the id into the shared one-slot list, which needs at least one element, as
    /// SetupSmelterRecipeDictionary creates it.
    /// </summary>
    public List<SchematicsRecipeData> GetValidBlastSmelterRecipesForSingle(int resId, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        _cachedSingleIngredientLookup[0] = resId;
        return GetValidBlastSmelterRecipes(_cachedSingleIngredientLookup, tier, maxIngredients, knownResourcesOnly);
    }
    
    /// <summary>
    /// ingredients[0] selects the candidate list, so ingredients must hold at least one id. With
    /// more than one id, each recipe ingredient after the first must appear among the given ids
    /// after the first. With exactly one id, only recipes with that single ingredient match.
    /// </summary>
    public List<SchematicsRecipeData> GetValidBlastSmelterRecipes(List<int> ingredients, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        // The shared result list is cleared first, so results from the previous call are gone even
        // when no recipe matches.
        _cachedFoundBlastSmelterRecipes.Clear();

        // Candidates come only from recipes whose first ingredient equals ingredients[0]. Those
        // lists are built by SetupSmelterRecipeDictionary, which must have run first.
        if (_blastSmelterRecipeLookup.TryGetValue(ingredients[0], out var recipes))
        {
            for (var i = 0; i < recipes.Count; i++)
            {
                var recipe = recipes[i];

                if (recipe.minTier > tier)
                    continue;

                // With knownResourcesOnly set, recipes the player cannot craft from schematics are
                // dropped.
                if (knownResourcesOnly && !PlayerSchematics.CanCraftFromSchematic(recipe))
                    continue;

                if (recipe.ingredients.Count > maxIngredients)
                    continue;

                var recipesValid = true;

                // Multi-id match: given [5, 7], a recipe [5, 7, 9] passes the count check, finds
                // 7, but fails on 9. Recipe [5, 7] matches, and recipe [5] is skipped for having
                // fewer ingredients.
                if (ingredients.Count > 1)
                {
                    // multiple ingredients
                    if (recipe.ingredients.Count < ingredients.Count)
                        continue;
                    
                    // Starts at 1 because the first ingredient already matched through the
                    // dictionary key.
                    for (var j = 1; j < recipes[i].ingredients.Count; j++)
                    {
                        var ingredientFound = false;
                        for (var l = 1; l < ingredients.Count; l++)
                        {
                            if (ingredients[l] == recipes[i].ingredients[j].id)
                            {
                                ingredientFound = true;
                                break;
                            }
                        }

                        if (!ingredientFound)
                            recipesValid = false;
                    }
                }
                else // single ingredient
                {
                    // With one given id, only recipes of one ingredient, the key itself, are kept.
                    if (recipes[i].ingredients.Count > 1)
                        continue;
                }

                if (recipesValid)
                    _cachedFoundBlastSmelterRecipes.Add(recipe);
            }
        }

        // Returns the shared list, so a caller that needs the results after another query must
        // copy them.
        return _cachedFoundBlastSmelterRecipes;
    }
    
    /// <summary>
    /// Resets the shared one-slot list to exactly the one id before matching.
    /// </summary>
    public List<SchematicsRecipeData> GetValidSmelterRecipesForSingle(int resId, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        _cachedSingleIngredientLookup.Clear();
        _cachedSingleIngredientLookup.Add(resId);
        return GetValidSmelterRecipes(_cachedSingleIngredientLookup, tier, maxIngredients, knownResourcesOnly);
    }

    /// <summary>
    /// Same filters as the blast smelter matcher: tier, known schematics, ingredient limit, then
    /// the ingredient comparison, run over _smelterRecipeLookup.
    /// </summary>
    public List<SchematicsRecipeData> GetValidSmelterRecipes(List<int> ingredients, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        // recipes will be placed into this list
        _cachedFoundSmelterRecipes.Clear();

        if (_smelterRecipeLookup.TryGetValue(ingredients[0], out var recipes))
        {
            // go through all the found recipes and see if they contain all of the same combination of ingredients
            for (var i = 0; i < recipes.Count; i++)
            {
                var recipe = recipes[i];

                if (recipe.minTier > tier)
                    continue;

                if (knownResourcesOnly && !PlayerSchematics.CanCraftFromSchematic(recipe))
                    continue;

                if (recipe.ingredients.Count > maxIngredients)
                    continue;

                var recipesValid = true;

                // Given [5, 7], a recipe [5, 7] is kept and a recipe [5, 9] is dropped because 9
                // is missing. A recipe [5] is skipped because it has fewer ingredients than were
                // given.
                if (ingredients.Count > 1)
                {
                    // multiple ingredients
                    if (recipe.ingredients.Count < ingredients.Count)
                        continue;
                    
                    for (var j = 1; j < recipes[i].ingredients.Count; j++)
                    {
                        var ingredientFound = false;
                        for (var l = 1; l < ingredients.Count; l++)
                        {
                            if (ingredients[l] == recipes[i].ingredients[j].id)
                            {
                                ingredientFound = true;
                                break;
                            }
                        }

                        if (!ingredientFound)
                            recipesValid = false;
                    }
                }
                else // single ingredient
                {
                    if (recipes[i].ingredients.Count > 1)
                        continue;
                }

                if (recipesValid)
                    _cachedFoundSmelterRecipes.Add(recipe);
            }
        }

        // The same list object comes back on every call, refilled each time.
        return _cachedFoundSmelterRecipes;
    }    

    public List<SchematicsRecipeData> GetPossibleRecipes(CraftingMethod craftMethod, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        _cachedRecipesForTierAndMethod.Clear();
        
        return _cachedRecipesForTierAndMethod;
    }


    /// <summary>
    /// Returns the first num unlocks in list order. It throws when num exceeds the unlock count and
    /// returns an empty list for zero or negative num.
    /// </summary>
    [Obsolete]
    public List<Unlock> GetRandomUnlocks(int num)
    {
        if (num > unlocks.Count)
            throw new InvalidProgramException("GetRandomUnlocks: tried to get more unlocks than exists in DB!");
        

        if (num <= 0)
            return new List<Unlock>();

        var newList = new List<Unlock>();

        for (var i = 0; i < num; i++)
        {
            newList.Add(unlocks[i]);
        }

        return newList;
    }
    
    /// <summary>
    /// Returns one past the highest resource id, which is the length of id-indexed tables.
    /// </summary>
    public static int GetMaxResId()
    {
        return _topResId;
    }
    
    /// <summary>
    /// Returns one past the highest recipe id, matching the length of _cachedRecipeLookupArray.
    /// </summary>
    public static int GetMaxRecipeId()
    {
        return _topRecipeId;
    }

    /// <summary>
    /// Returns false before InitRecipeData has built the flags and for any id outside the flag
    /// array, so callers may pass any int.
    /// </summary>
    public static bool IsResIdFuel(int resId)
    {
        if (_isFuelCheck == null)
            return false;

        if (resId >= _isFuelCheck.Length) return false;
        
        if (resId < 0)
            return false;
        
        
        if (_isFuelCheck[resId])
            return true;
        
        return false;
    }
    
    /// <summary>
    /// Returns null when the speaker has no entry. Needs SetupSpeakerInfoLookup to have run after
    /// the last ClearLookups.
    /// </summary>
    public SpeakerInfo GetSpeakerInfo(NarrativeEntryData.Speaker speaker)
    {
        _speakerInfoLookup.TryGetValue(speaker, out var foundInfo);

        return foundInfo;        
    }

    /// <summary>
    /// Fails when SetupFrequencyInfoLookup has not run, because the dictionary is still null.
    /// </summary>
    public bool GetFrequencyInfo(int frequency, out PlayerOmniseeker.SeekInfo ret)
    {
        return _frequencyLookup.TryGetValue(frequency, out ret);
    }

    /// <summary>
    /// Linear scan that returns the first entry with the id. A miss logs an error and returns null,
    /// as do the other ById lookups below.
    /// </summary>
    public  KeyItemData GetKeyItemById(int keyItemId)
    {
        foreach (var keyItemData in keyItemEntries)
        {
            if (keyItemData.id != keyItemId) 
                continue;
            
            return keyItemData;
        }
        
        Debug.LogError($"Can't find key item entry with id {keyItemId}.");
        return null;
    }
    
    public SchematicsHeader GetSchematicsHeaderById(int headerId)
    {
        foreach (var entry in schematicsHeaderEntries)
        {
            if(entry.id != headerId)
                continue;

            return entry;
        }

        Debug.LogError($"Can't find schematics header entry with id {headerId}.");
        return null;
    }
    
    public SchematicsSubHeader GetSchematicsSubHeaderById(int headerId)
    {
        foreach (var entry in schematicsSubHeaderEntries)
        {
            if(entry.id != headerId)
                continue;

            return entry;
        }
        
        Debug.LogError($"Can't find schematics sub-header entry with id {headerId}.");
        return null;
    }

    public GatedDoorConfiguration GetGatedDoorConfigurationById(int configId)
    {
        foreach (var gatedDoorConfiguration in gatedDoorConfigurations)
        {
            if(gatedDoorConfiguration.id != configId)
                continue;

            return gatedDoorConfiguration;            
        }
        
        Debug.LogError($"Can't find gated door configuration with id {configId}.");
        return null;
    }

    public ProdTerminalConfig GetProdTerminalConfigById(int configId)
    {
        foreach (var prodTerminalConfig in prodTerminalConfigs)
        {
            if(prodTerminalConfig.id != configId)
                continue;

            return prodTerminalConfig;            
        }
        
        Debug.LogError($"Can't find prod terminal configuration with id {configId}.");
        return null;
    }
    
    /// <summary>
    /// Returns the first config with the tier in list order, so later configs with the same tier
    /// are never returned.
    /// </summary>
    public ProdTerminalConfig GetProdTerminalConfigByTier(TechTreeState.ResearchTier tier)
    {
        foreach (var prodTerminalConfig in prodTerminalConfigs)
        {
            if(prodTerminalConfig.tier != tier)
                continue;

            return prodTerminalConfig;            
        }
        
        Debug.LogError($"Can't find prod terminal configuration with tier {tier}.");
        return null;
    }
    
    /// <summary>
    /// Linear scan over all recipes. For id-based access after InitRecipeData,
    /// _cachedRecipeLookupArray gives the same entry by direct indexing.
    /// </summary>
    public SchematicsRecipeData GetSchematicsRecipeDataById(int recipeId)
    {
        foreach (var entry in schematicsRecipeEntries)
        {
            if (entry.id != recipeId)
                continue;

            return entry;            
        }
        
        Debug.LogError($"Can't find schematics recipe data entry with id {recipeId}.");
        return null;
    }

    /// <summary>
    /// A slot of -1 means no recipe. Other values are recipe ids resolved through
    /// _cachedRecipeLookupArray, and resId must be below GetMaxResId.
    /// </summary>
    public SchematicsRecipeData GetThreshingRecipeForResource(int resId)
    {
        if(_cachedThresherRecipesLookupByResId[resId] != -1)
            return _cachedRecipeLookupArray[_cachedThresherRecipesLookupByResId[resId]];

        return null;
    }

    public SchematicsRecipeData GetPlanterRecipeBySeedInputId(int resId)
    {
        if(_cachedPlanterRecipesLookupByInputId[resId] != -1)
            return _cachedRecipeLookupArray[_cachedPlanterRecipesLookupByInputId[resId]];

        return null;
    }

    public SchematicsRecipeData GetPlanterRecipeByPlantOutputId(int resId)
    {
        if(_cachedPlanterRecipesLookupByOutputId[resId] != -1)
            return _cachedRecipeLookupArray[_cachedPlanterRecipesLookupByOutputId[resId]];

        return null;
    }

    /// <summary>
    /// Returns the first recipe with zero or one ingredient from the slot for the output. Since
    /// InitRecipeData sorts slots by time per output, this is the fastest such recipe. For times 4
    /// with [a, b], 2 with [a] and 1 with [c, d], the 2-second recipe is chosen.
    /// </summary>
    public SchematicsRecipeData GetDefaultRecipeFromList(List<SchematicsRecipeData>[] list, int resId)
    {
        if (list[resId] == null)
            return null;

        foreach (var recipe in list[resId])
        {
            // A list count is never negative, so only fewer than two ingredients decides.
            if (recipe.ingredients.Count >= 0 && recipe.ingredients.Count < 2)
                return recipe;
        }

        return null;
    }
    
    public SchematicsRecipeData GetDefaultSmeltingRecipeForResource(int resId)
    {
        return GetDefaultRecipeFromList(_cachedSmelterRecipesLookupByOutputId, resId);
    }

    public SchematicsRecipeData GetDefaultAssemblerRecipeForResource(int resId)
    {
        return GetDefaultRecipeFromList(_cachedAssemblerRecipesLookupByOutputId, resId);
    }

    public SchematicsRecipeData GetDefaultBlastSmeltingRecipeForResource(int resId)
    {
        return GetDefaultRecipeFromList(_cachedBlastSmelterRecipesLookupByOutputId, resId);
    }
    
    /// <summary>
    /// Each list found holds the single recipe kept by InitRecipeData.
    /// </summary>
    public bool GetThreshingRecipesToProduceResource(int resId, out List<SchematicsRecipeData> foundList)
    {
        return _threshableItemsLookupByOutputId.TryGetValue(resId, out foundList);
    }

    /// <summary>
    /// Rebuilds both first-ingredient dictionaries from scratch. The recipes keep their list order.
    /// </summary>
    public void SetupSmelterRecipeDictionary()
    {
        // Also nulls the requirement and speaker lookups, so those setups must run again after
        // this one.
        ClearLookups();
        
        _smelterRecipeLookup = new Dictionary<int, List<SchematicsRecipeData>>();
        _blastSmelterRecipeLookup = new Dictionary<int, List<SchematicsRecipeData>>();
        
        // Starts with one slot holding -1, so the Single helpers always have an index 0 to
        // overwrite.
        _cachedSingleIngredientLookup = new List<int>() { -1 };
        
        foreach (var recipeData in schematicsRecipeEntries)
        {
            if(recipeData.craftType == CraftingMethod.Smelter)
            {
                // Every smelter and blast smelter recipe must have at least one ingredient, since
                // the first one is the key.
                var inputId = recipeData.ingredients[0].id;

                if(!_smelterRecipeLookup.TryGetValue(inputId, out var list))
                {
                    list = new List<SchematicsRecipeData>();
                    _smelterRecipeLookup.Add(inputId, list);
                }
                
                list.Add(recipeData);
            }
            
            if(recipeData.craftType == CraftingMethod.BlastSmelter)
            {
                var inputId = recipeData.ingredients[0].id;

                if(!_blastSmelterRecipeLookup.TryGetValue(inputId, out var list))
                {
                    list = new List<SchematicsRecipeData>();
                    _blastSmelterRecipeLookup.Add(inputId, list);
                }
                
                list.Add(recipeData);
            }
        }
    }

    /// <summary>
    /// GameLogic.OnDisable calls this. The frequency lookup, core lookup and id-indexed arrays are
    /// left in place.
    /// </summary>
    public void ClearLookups()
    {
        _smelterRecipeLookup = null;
        _blastSmelterRecipeLookup = null;
        _recipeRequirementLookup = null;
        _speakerInfoLookup = null;
    }
    
    /// <summary>
    /// Maps each research core type to its definition using CoreTypeComparer. Two cores sharing a
    /// type make Dictionary.Add throw.
    /// </summary>
    public void SetupCraftingTypeLookup()
    {
        researchCoreToTypes = new Dictionary<ResearchCoreDefinition.CoreType, ResearchCoreDefinition>(new CoreTypeComparer());

        foreach (var researchCore in buildSystem.researchCores)
        {
            researchCoreToTypes.Add(researchCore.coreType, researchCore);
        }
    }

    /// <summary>
    /// Builds one ingredient-id list per recipe, grouped by craft type. Before each new list is
    /// added, earlier lists of the same type are checked over their shared length.
    /// </summary>
    public void SetupRecipeRequirementLookup()
    {
        _recipeRequirementLookup = new Dictionary<CraftingMethod, List<List<int>>>();
        
        foreach (var craftingSet in schematicsRecipeEntries)
        {
            if (!_recipeRequirementLookup.TryGetValue(craftingSet.craftType, out var ingredientList))
            {
                ingredientList = new List<List<int>>();
                _recipeRequirementLookup.Add(craftingSet.craftType, ingredientList);
            }

            foreach (var recipe in ingredientList)
            {
                // The comparison stops at the shorter list. An existing [1] is kept when [1, 3]
                // arrives, but an existing [1, 2] is emptied when [1, 3] arrives because position
                // 1 differs.
                for (var i = 0; i < recipe.Count && i < craftingSet.ingredients.Count; i++)
                {
                    if (recipe[i] == craftingSet.ingredients[i].id)
                        continue;

                    // An emptied list stays in the collection, and its zero length makes every
                    // later check skip it.
                    recipe.Clear();
                    break;
                }
            }

            var ingredientIdList = new List<int>();

            foreach (var ingredient in craftingSet.ingredients)
            {
                ingredientIdList.Add(ingredient.id);
            }
            
            ingredientList.Add(ingredientIdList);
        }
    }
    
    /// <summary>
    /// One entry per speaker using SpeakerComparer. A second entry for the same speaker makes
    /// Dictionary.Add throw.
    /// </summary>
    public void SetupSpeakerInfoLookup()
    {
        _speakerInfoLookup = new Dictionary<NarrativeEntryData.Speaker, SpeakerInfo>(new SpeakerComparer());

        foreach (var info in speakerInfo)
        { 
            _speakerInfoLookup.Add(info.speaker, info);
        }
    }

    /// <summary>
    /// Adds the machine and upgrade module fragment frequencies to the serialized list, then
    /// indexes the whole list by frequency.
    /// </summary>
    public void SetupFrequencyInfoLookup()
    {
        // These entries are appended to the list itself, so each call adds two more, and the list
        // keeps them.
        frequencyInfo.Add(new PlayerOmniseeker.SeekInfo()
        {
            frequency = machineFragmentFrequency,
            sprite = machineFragmentSprite,
            unlockEntryId = -1,
        });
        frequencyInfo.Add(new PlayerOmniseeker.SeekInfo()
        {
            frequency = upgradeModuleFragmentFrequency,
            sprite = upgradeModuleSprite,
            unlockEntryId = -1,
        });
        
        // Built fresh each call from the whole list, including the fragment entries.
        _frequencyLookup = new Dictionary<int, PlayerOmniseeker.SeekInfo>();

        foreach (var info in frequencyInfo)
        {
            // Two entries with the same frequency make Dictionary.Add throw, including fragment
            // entries already added by an earlier call.
            _frequencyLookup.Add(info.frequency, info);
        }
    }
    
    #endregion
}
