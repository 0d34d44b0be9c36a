using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// A set of replacement options for a machine. Subclasses resolve each option index to a SwapInfo.
/// </summary>
public abstract class ReplaceGroup : ScriptableObject {
    public abstract ReplaceOption[] Options { get; }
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
