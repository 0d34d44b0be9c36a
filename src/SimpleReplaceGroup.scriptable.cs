/*
 * Replace group whose options each carry a single swap entry, which is used for every machine
 * whatever its instance. When an option's display name or icon is left empty, it falls back to
 * that entry's builder.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[CreateAssetMenu(menuName = "Resources/Simple Replace Group")]
public class SimpleReplaceGroup : ReplaceGroup
{
    public SimpleReplaceOption[] ReplaceOptions;

    public override ReplaceOption[] Options => ReplaceOptions;

    public override bool GetSwapInfoForMachine(GenericMachineInstanceRef machine, int optionIndex, out SwapInfo swapInfo)
    {
        // optionIndex is not range-checked here; an index outside ReplaceOptions throws.
        swapInfo = ReplaceOptions[optionIndex].SwapInfo;
        return true;
    }

    [System.Serializable]
    public class SimpleReplaceOption : ReplaceOption {
        public SwapInfo SwapInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetDisplayName() {
            if (!string.IsNullOrEmpty(DisplayName))
                return DisplayName;

            var item = SwapInfo.ResourceInfo;
            if (item == null)
                return "None";

            // A negative VariationIndex, or a variation that is not marked egg, shows the
            // localized title; an egg variation shows the unknown name instead.
            return SwapInfo.VariationIndex >= 0 && item.Variations[SwapInfo.VariationIndex].egg ? item.GetUnknownName() : item.GetTitleLocal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Sprite GetDisplayIcon() {
            if (DisplayIcon != null)
                return DisplayIcon;

            var item = SwapInfo.ResourceInfo;
            // Null when there is neither an icon set on the option nor a builder in the swap
            // entry.
            return item == null ? null : item.GetIcon();
        }
    }
}
