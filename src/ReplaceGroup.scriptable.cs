using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// A set of replacement options for a machine. Subclasses resolve each option index to a SwapInfo.
/// </summary>
public abstract class ReplaceGroup : ScriptableObject {
    public abstract ReplaceOption[] Options { get; }

    // Belts all share this group id rather than a group of their own.
    public const int BELT_REPLACE_GROUP = 1;

    // "No group", as BuilderInfo.replaceGroup holds it.
    public static readonly ReplaceGroup None = null;

    // Every group loaded; looked up by id when asked, so an id set after loading still counts.
    static readonly List<ReplaceGroup> s_groups = new List<ReplaceGroup>();

    // Machines name their group by this id (GenericMachineInstanceRef.replaceableGroupId).
    public int id;

    // The option the player picked last in this group, -1 before any pick.
    [System.NonSerialized] public int chosenIndex = -1;

    [System.NonSerialized] List<int> _eligibleIndices;

    public ReplaceOption[] replaceOptions => Options;

    // Indices of the options the player can pick now (their item is discovered).
    public List<int> EligibleIndices {
        get {
            if (_eligibleIndices == null)
                RefreshIndicesCache();
            return _eligibleIndices;
        }
    }

    public ReplaceOption FirstOption => EligibleIndices.Count > 0 ? Options[EligibleIndices[0]] : null;

    public void OnEnable() {
        if (!s_groups.Contains(this))
            s_groups.Add(this);
    }

    public static ReplaceGroup GetReplacementGroup(int groupId) {
        foreach (var group in s_groups)
            if (group != null && group.id == groupId)
                return group;

        return null;
    }

    public ReplaceOption GetOption(int index) {
        return index >= 0 && index < Options.Length ? Options[index] : null;
    }

    // The option picked in this group, or else the option the machine already is; -1 when neither.
    public int GetGroupIndex(GenericMachineInstanceRef machine) {
        if (chosenIndex >= 0 && chosenIndex < Options.Length)
            return chosenIndex;

        for (int i = 0; i < Options.Length; i++)
            if (GetSwapInfoForMachine(machine, i, out SwapInfo swapInfo) && swapInfo.DoesMatchMachine(machine.id, machine.instance))
                return i;

        return -1;
    }

    // The eligible index after current, wrapping round; -1 when none is eligible.
    public int GetNextGroupIndex(int current) {
        var eligible = EligibleIndices;
        if (eligible.Count == 0)
            return -1;

        foreach (var index in eligible)
            if (index > current)
                return index;

        return eligible[0];
    }

    public bool IsValidSelection(int index, GenericMachineInstanceRef machine, out SwapInfo swapInfo) {
        swapInfo = default;
        return EligibleIndices.Contains(index) && GetSwapInfoForMachine(machine, index, out swapInfo) && swapInfo.IsAvailableToPlayer();
    }

    public void RefreshIndicesCache() {
        _eligibleIndices = new List<int>();

        for (int i = 0; i < Options.Length; i++) {
            var item = Options[i].requiredItem;
            if (item != null && item.discovered)
                _eligibleIndices.Add(i);
        }

        if (!_eligibleIndices.Contains(chosenIndex))
            chosenIndex = -1;
    }

    // Builds option index's machine in place of machine; NULL when the option has no machine.
    public GenericMachineInstanceRef CreateReplacingInstance(int index, GenericMachineInstanceRef machine) {
        if (!GetSwapInfoForMachine(machine, index, out SwapInfo swapInfo) || swapInfo.ResourceInfo == null)
            return GenericMachineInstanceRef.NULL;

        return swapInfo.ResourceInfo.BuildReplace(machine, swapInfo.ResourceInfo, GenericMachinePlopper.GetNextIDForInstance(), swapInfo.VariationIndex);
    }
    public abstract bool GetSwapInfoForMachine(GenericMachineInstanceRef machine, int optionIndex, out SwapInfo swapInfo);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool DoesMatchMachine(GenericMachineInstanceRef machineRef) {
        // This matches if any option's swap info matches the machine id and variant.
        for (int i = 0; i < Options.Length; i++)
            if (GetSwapInfoForMachine(machineRef, i, out SwapInfo swapInfo) && swapInfo.DoesMatchMachine(machineRef.id, machineRef.instance))
                return true;

        return false;
    }

    [System.Serializable]
    public struct SwapInfo {
        public BuilderInfo ResourceInfo;
        public int VariationIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SwapInfo(BuilderInfo builderInfo, int variationIndex) {
            this.ResourceInfo = builderInfo;
            this.VariationIndex = variationIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() {
            // Hashing uses the info alone, so entries that differ only by variation share a hash.
            if (ResourceInfo == null)
                return base.GetHashCode();

            return ResourceInfo.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DoesMatchMachine(int machineUniqueId, int variantIndex) {
            BuilderInfo info = ResourceInfo;
            if (info == null)
                return false;

            var instance = info.GetFirstInstance();
            // The id must match. A variation of -1 or a machine variant of 0 accepts any variant.
            // Otherwise the machine's variant index minus one is looked up and compared.
            return instance.id == machineUniqueId
                && (VariationIndex == -1 || variantIndex == 0 || instance.GetVariationIndex(variantIndex - 1) == VariationIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAvailableToPlayer() {
            var item = ResourceInfo;
            // Both the info and its first instance must be discovered.
            if (item == null || !item.discovered)
                return false;

            return item.GetFirstInstance().discovered;
        }
    }

    [System.Serializable]
    public abstract class ReplaceOption {
        [Tooltip("Displayed in the UI (after localisation).\nCan be left empty for Simple replace groups which will use the swap info machine and variant.")]
        public string DisplayName;
        [Tooltip("Displayed in the UI.\nCan be left empty for Simple replace groups which will use the swap info machine and variant.")]
        public Sprite DisplayIcon;
        // The item this option turns a machine into.
        public ResourceInfo requiredItem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetDisplayName() {
            return DisplayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Sprite GetDisplayIcon() {
            return DisplayIcon;
        }
    }
}
