using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's data: the inventory and the research state.
/// </summary>
public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Sorts the game's unlocks into one pool per research tier.
    /// </summary>
    [Serializable]
    public class UnlockManager
    {
        [NonSerialized]
        public Dictionary<TechTreeState.ResearchTier, List<Unlock>> unlockPools;

        public void InitUnlockPools()
        {
            unlockPools = new Dictionary<TechTreeState.ResearchTier, List<Unlock>>();
            foreach (var unlock in GameDefines.instance.unlocks)
            {
                if (!unlockPools.TryGetValue(unlock.tier, out var pool))
                {
                    pool = new List<Unlock>();
                    unlockPools.Add(unlock.tier, pool);
                }
                pool.Add(unlock);
            }
        }
    }

    public PlayerInventory playerInventory;
    public UnlockManager unlockManager = new UnlockManager();

    /// <summary>
    /// Starts the research state of a new game: no unlock is active.
    /// </summary>
    public void InitResearch()
    {
        TechTreeState.Instance.GenerateDefaultUnlockStateData();
    }
}
