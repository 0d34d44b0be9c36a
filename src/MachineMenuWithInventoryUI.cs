using UnityEngine;

/// <summary>
/// A machine menu with the player's inventory beside the machine's: clicks on either side's slots
/// or backdrop move resources between them and the hand.
/// </summary>
public abstract class MachineMenuWithInventoryUI<T> : MachineMenuUI<T> where T : struct, IMachineInstance<T>
{
    public enum State
    {
        Default,
        ExitMenu
    }

    public delegate void RefreshSelection(bool refreshHighlight, bool hardRefresh);

    public T machine;
    public State curState;

    // The owner's refresh after a change; without one the menu refreshes itself.
    public RefreshSelection OnRefreshSelction;

    [SerializeField] public InventoryUI furnaceInventoryUI;
    [SerializeField] public InventoryUI workbenchInventoryUI;
    [SerializeField] public MouseUICanvas giveMeCursor;

    // The side that takes the controller's input is set here.
    public MachineMenuWithInventoryUI<T> controllerNavTransferParentController => this;

    /// <summary>
    /// Binds the machine's side to its inventory, opens, then refreshes.
    /// </summary>
    public override void Open(in MachineInstanceRef<T> machineRef)
    {
        machine = ((ITypedMachineList<T>)machineRef.genericRef.list).GetIndex(machineRef.genericRef.index);
        curState = State.Default;
        foreach (var ui in GetComponentsInChildren<InventoryUI>(true))
            ui.Set(machine, null);
        base.Open(machineRef);
        SoftRefresh();
    }

    /// <summary>
    /// Closes once its machine is gone; a menu never opened has none and takes no input.
    /// </summary>
    public override bool ShouldAutoClose()
    {
        return !machineRef.IsValidInstance();
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        curState = State.ExitMenu;
    }

    public void SetInputPrompts(MachineMenuWithInventoryUI<T> menu, InventoryUI transferTargetUI)
    {
        HotkeyManager.ActiveControllerNav = transferTargetUI.resourceGridUI.container;
    }

    public void HandleClickMachineBackdrop(bool isLeftClick, T machine)
    {
        InventoryGridUI.HandleClickMachineBackdrop(isLeftClick, machineRef);
    }

    public void HandleClickMachineBackdrop(bool isLeftClick, GenericMachineInstanceRef machine)
    {
        InventoryGridUI.HandleClickMachineBackdrop(isLeftClick, machine);
    }

    /// <summary>
    /// A click on the selected slot of one side. The grids number the player's slots first and
    /// the machine's after them.
    /// </summary>
    public void HandleClickSlot(bool isPlayerSide, bool isStack)
    {
        foreach (var ui in GetComponentsInChildren<InventoryUI>(true))
        {
            if (ui.isPlayer != isPlayerSide)
                continue;
            int slot = ui.curSelectedSlotIndex;
            ui.resourceGridUI.HandleClickSlot(isPlayerSide ? slot : GameState.playerActiveSlots.Count + slot, isStack);
            ui.Refresh();
        }
    }

    public void OnSlotMouseover(int index)
    {
    }
}
