using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Data asset for every item the player can hold, craft or build. The game's list of them is
/// GameDefines.resources; the static lookups below read that list.
/// </summary>
public class ResourceInfo : Resource
{
    [Header("Resource")]
    public string resourceName;
    public string description;
    public Sprite icon;
    public FabCategory category;
    public TechTreeState.ResearchTier tier;
    public int maxStackableInHand;
    public ResourceType resourceType;
    public ResourceFunctionType resourceFunctionType;
    public ResourceInfo[] _variations = new ResourceInfo[0];
    public NamedSprite namedSprite = new NamedSprite();
    // Null when the item is known from the start.
    public Unlock requiredUnlock;

    // Menu preview assets; nothing is drawn in this build, they are only kept.
    public Mesh displayMesh;
    public Material displayMaterial;
    public Mesh conveyorDisplayMesh;
    public Mesh voxelDisplayMesh;

    // Counts carried by a runtime copy made with the constructor below.
    [NonSerialized]
    public int nrCollected;
    [NonSerialized]
    public int nrOwned;

    public ResourceInfo()
    {
    }

    /// <summary>
    /// A runtime copy standing for nrCollected of the resource with this id. The machine data it
    /// came from is not kept.
    /// </summary>
    public ResourceInfo(int nrCollected, int id, object dataGiven)
    {
        this.nrCollected = nrCollected;
        uniqueID = id;
    }

    // The id inserters hold and filter on.
    public int uniqueIDHash => uniqueID;
    public Sprite Icon => icon;
    // Names the inventory and build UI use.
    public Sprite sprite => icon;
    public string title => displayName;
    // A resource stands for itself where a list entry's item is asked for.
    public ResourceInfo item => this;

    public bool discovered => requiredUnlock == null || requiredUnlock.GetIsUnlocked();

    /// <summary>
    /// The ingredients of the first recipe that makes this item, or null when none does.
    /// </summary>
    public List<SchematicsRecipeData.Ingredient> needs => SchematicsRecipeData.FirstMaking(this)?.ingredients;

    /// <summary>
    /// The first recipe of that crafting method that makes this item, or null.
    /// </summary>
    public SchematicsRecipeData GetRecipe(CraftingMethod method)
    {
        foreach (var recipe in GameDefines.instance.schematicsRecipeEntries)
        {
            if (recipe.output == this && recipe.craftType == method)
                return recipe;
        }
        return null;
    }

    public Sprite GetSprite()
    {
        return icon;
    }

    public Sprite GetIcon()
    {
        return icon;
    }

    public string GetTitleLocal()
    {
        return displayName;
    }

    // The name shown for a variant the player is not meant to know yet.
    public string GetUnknownName()
    {
        return "???";
    }

    public Mesh FetchDisplayMesh()
    {
        return displayMesh;
    }

    public Material FetchDisplayMaterial()
    {
        return displayMaterial;
    }

    public Mesh FetchConveyorDisplayMesh()
    {
        return conveyorDisplayMesh;
    }

    public Mesh FetchVoxelDisplayMesh()
    {
        return voxelDisplayMesh;
    }

    public virtual bool equippable => false;
    public virtual bool buildable => false;

    /// <summary>
    /// The name in the current language: the translation of resourceName, or resourceName itself
    /// when no translation exists.
    /// </summary>
    public string displayName
    {
        get
        {
            var translated = string.IsNullOrEmpty(resourceName) ? null : LocalizationManager.GetTermTranslation(resourceName);
            return string.IsNullOrEmpty(translated) ? resourceName : translated;
        }
    }

    // Other names the game's labels use for the displayed name.
    public string itemName => displayName;
    public string resourceAliasName => displayName;

    /// <summary>
    /// An asset has no components; the typed parts of a resource are its subclasses (a machine's
    /// ResourceInfo is a BuilderInfo), so this returns the asset itself when it is a T, else null.
    /// </summary>
    public T GetComponent<T>() where T : class
    {
        return this as T;
    }

    public static List<ResourceInfo> allResources => GameDefines.instance.resources;

    /// <summary>
    /// The buildable drills among all resources.
    /// </summary>
    public static List<ResourceInfo> allMiners
    {
        get
        {
            var miners = new List<ResourceInfo>();
            foreach (var res in allResources)
            {
                if (res is BuilderInfo builder && builder.builderType == BuilderInfo.BuilderType.DrillBuilder)
                    miners.Add(builder);
            }
            return miners;
        }
    }

    /// <summary>
    /// The resource with this asset name, or null.
    /// </summary>
    public static ResourceInfo Find(string name)
    {
        foreach (var res in allResources)
        {
            if (res != null && res.name == name)
                return res;
        }
        return null;
    }

    public static bool TryGet(int id, out ResourceInfo info)
    {
        info = Get(id);
        return info != null;
    }

    /// <summary>
    /// The resource with this id, or null.
    /// </summary>
    public static ResourceInfo Get(int id)
    {
        var resources = allResources;
        // Ids normally match list positions; fall back to a search when they do not.
        if (id >= 0 && id < resources.Count && resources[id] != null && resources[id].uniqueID == id)
            return resources[id];

        foreach (var res in resources)
        {
            if (res != null && res.uniqueID == id)
                return res;
        }
        return null;
    }
}
