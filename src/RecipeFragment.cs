/*
 * Scannable fragment that can teach an Unlock. Both the scan time and the scanned state depend on
 * that unlock. Without one, a fixed no-unlock duration applies and the scanned state comes from
 * MachineSlots.scanned by id. With one, the scanned state follows the unlock, and a fragment whose
 * unlock is already known scans in at most one second. A static registry keyed by string is shared
 * by all fragments.
 */
using System;
using System.Collections.Generic;
using Mirror;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using System.Runtime.CompilerServices;

public class RecipeFragment : ScanTarget
{
    public float scanDurationWithNoUnlock;

    [Header("Recipe Fragments")]
    [EditInPrefabModeOnly] public Unlock _unlock;
    [EditInPrefabModeOnly] public List<FragmentReward> altRewards;

    [Header("Scene Object Registry")]
    [ReadOnly] public string registeredID;
    /// <summary>
    /// Created by the static constructor, so it exists before any fragment uses it and is shared by
    /// every instance.
    /// </summary>
    public static Dictionary<string, RecipeFragment> registry;

    public int chunkId;
    public bool _wasDetected;

    [Header("Quest System")]
    [EditInPrefabModeOnly, QuestMarker] public string questMarker;
    [Space(10)]
    [EditInPrefabModeOnly] public ThresholdDatabankEntry[] thresholdDatabankEntries;

    [Header("Variations")]
    [EditInPrefabModeOnly] public VariationIndex variationIndex;

    #region Script Derived Props
    public override float scanDuration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // If you already know the info, you can scan it for a lot faster.

            Unlock fragmentUnlock = unlock;
            if (fragmentUnlock == null)
                return scanDurationWithNoUnlock;
            else
                return fragmentUnlock.alreadyUnlocked ? Mathf.Min(base.scanDuration, 1) : base.scanDuration;
        }
    }

    public override bool alreadyScanned
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // A fragment without an unlock counts as scanned by its id, because it has nothing to
            // unlock.
            if (unlock == null)
                return MachineSlots.scanned.Contains(id);

            return unlock.alreadyUnlocked;
        }
    }

    public Unlock unlock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Reads through FindUnlock, so the serialized _unlock is the only source for every
            // property here.
            return FindUnlock();
        }
    }

    public bool wasDetected
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _wasDetected;
        }
    }
    #endregion

    // The unlock this fragment teaches; null when it has none.
    public Unlock FindUnlock()
    {
        return _unlock;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static RecipeFragment()
    {
        registry = new Dictionary<string, RecipeFragment>();
    }

    [Serializable]
    public class ThresholdDatabankEntry
    {
        public int scanNumber;
        public DatabankEntryData databankEntry;
    }
}
