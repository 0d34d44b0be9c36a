/*
 * Replace group whose options each hold one swap entry per machine instance, chosen by the
 * machine's instance number.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Resources/Nested Replace Group")]
public class NestedReplaceGroup : ReplaceGroup
{
    public NestedReplaceOption[] ReplaceOptions;

    public override ReplaceOption[] Options => ReplaceOptions;

    public override bool GetSwapInfoForMachine(GenericMachineInstanceRef machine, int optionIndex, out SwapInfo swapInfo)
    {
        // Instance 1 reads SwapInfo[0], so instance 0, or an instance past the array's end, throws
        // here.
        swapInfo = ReplaceOptions[optionIndex].SwapInfo[machine.instance - 1];
        return true;
    }

    [System.Serializable]
    public class NestedReplaceOption : ReplaceOption
    {
        public SwapInfo[] SwapInfo;
    }
}
