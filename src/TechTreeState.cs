using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress through the tech tree: which unlocks are active and the upgrade values.
/// The lists of unlocks, upgrades, databank entries, key items and resources are the ones in
/// GameDefines; this class only keeps the state.
/// </summary>
public class TechTreeState
{
    public enum ResearchTier
    {
        Tier0,
        Tier1,
        Tier2,
        Tier3,
        Tier4,
        Tier5,
        Tier6,
        Tier7,
        Tier8,
        Tier9,
        Tier10
    }

    /// <summary>
    /// The resources of one tech tree, with the lookups the console uses.
    /// </summary>
    public class TechTreeData
    {
        public List<ResourceInfo> resources => ResourceInfo.allResources;

        public Resource FindResource(int id)
        {
            return ResourceInfo.Get(id);
        }

        /// <summary>
        /// As FindResource, but a missing id is an error.
        /// </summary>
        public Resource GetResource(int id)
        {
            var res = FindResource(id);
            if (res == null)
                Debug.LogError($"No resource with id {id} in the tech tree.");
            return res;
        }

        public Resource FindResourceByName(string name)
        {
            return ResourceInfo.Find(name);
        }

        /// <summary>
        /// Matches the name shown in the current language, ignoring case.
        /// </summary>
        public Resource FindResourceByNameInLocale(string name)
        {
            foreach (var res in resources)
            {
                if (res != null && string.Equals(res.displayName, name, StringComparison.InvariantCultureIgnoreCase))
                    return res;
            }
            return null;
        }
    }

    static TechTreeState _instance;

    public static TechTreeState Instance
    {
        get
        {
            if (_instance == null)
                _instance = new TechTreeState();
            return _instance;
        }
    }

    public static TechTreeState instance => Instance;

    public List<TechTreeData> allTechTrees = new List<TechTreeData> { new TechTreeData() };

    // Indexed by (int)UpgradeType.
    public int[] upgradeValues = new int[Enum.GetValues(typeof(UpgradeType)).Length];

    // Unique ids of the active unlocks.
    public HashSet<int> activeUnlocks = new HashSet<int>();

    public List<Unlock> unlocks => GameDefines.instance.unlocks;
    public List<UpgradeInfo> upgrades => GameDefines.instance.upgrades;
    public List<DatabankEntryData> databases => GameDefines.instance.databankEntries;

    public List<KeyItemData> GetKeyItemDatabases()
    {
        return GameDefines.instance.keyItemEntries;
    }

    public KeyItemData GetKeyItemById(int id)
    {
        return GameDefines.instance.GetKeyItemById(id);
    }

    /// <summary>
    /// Back to the start of a game: no unlock is active.
    /// </summary>
    public void GenerateDefaultUnlockStateData()
    {
        activeUnlocks.Clear();
    }

    public void ActivateUnlock(Unlock unlock)
    {
        activeUnlocks.Add(unlock.uniqueID);
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        if (questSystem != null)
            questSystem.OnUnlockTechThisFrame(unlock.uniqueID);
    }

    public bool DoesPlayerHaveUnlocked(Unlock unlock)
    {
        return unlock != null && activeUnlocks.Contains(unlock.uniqueID);
    }

    // How an unlock stands for the player, as the tech tree shows it.
    public enum UnlockState
    {
        Active,
        Blocked,
        Hinted,
        Unaffordable,
        Available
    }

    /// <summary>
    /// The highest tier of an active unlock; Tier0 when none is active.
    /// </summary>
    public ResearchTier ResearchedTier
    {
        get
        {
            var tier = ResearchTier.Tier0;
            foreach (var unlock in unlocks)
            {
                if (unlock.tier > tier && DoesPlayerHaveUnlocked(unlock))
                    tier = unlock.tier;
            }
            return tier;
        }
    }

    // Research reaches one tier above the highest researched one.
    public bool IsTierDiscovered(ResearchTier tier)
    {
        return tier <= ResearchedTier + 1;
    }

    public int GetCoreCount(ResearchCoreDefinition.CoreType coreType)
    {
        if (!GameDefines.instance.TryGetCoreDefinitionForType(coreType, out var core))
            return 0;
        return PlayerInventory.Instance.playerInventory.GetResourceCount(core.uniqueID);
    }

    public UnlockState GetUnlockState(Unlock unlock)
    {
        if (DoesPlayerHaveUnlocked(unlock))
            return UnlockState.Active;
        if (!IsTierDiscovered(unlock.tier))
            return UnlockState.Blocked;
        foreach (var dependency in unlock.dependencies)
        {
            if (!DoesPlayerHaveUnlocked(dependency))
                return UnlockState.Hinted;
        }
        if (GetCoreCount(unlock.coreTypeNeeded) < unlock.coresNeeded)
            return UnlockState.Unaffordable;
        return UnlockState.Available;
    }

    /// <summary>
    /// Activates an available unlock, taking its cores from the player's inventory; false when
    /// it is not available.
    /// </summary>
    public bool TryActivateUnlock(Unlock unlock)
    {
        PlayerInfo.FindLocalPlayerInfo().cost = unlock.coresNeeded;
        if (GetUnlockState(unlock) != UnlockState.Available)
            return false;
        if (unlock.coresNeeded > 0)
        {
            GameDefines.instance.TryGetCoreDefinitionForType(unlock.coreTypeNeeded, out var core);
            PlayerInventory.Instance.TakeResourceFromInventory(core.uniqueID, unlock.coresNeeded);
        }
        ActivateUnlock(unlock);
        return true;
    }
}
