/*
 * Lets the local player swap the machine under the crosshair, or a box of machines from the same
 * replace group, for another option in that group, paying the option's ingredients from the
 * inventory. OnUpdate drives one frame, and UpdateActive runs ProcessInput before switching on
 * State. In the looking states, SetMachine re-reads LookDetector.CurrentMachine, sets State and
 * the white highlight. Pressing the special button over a machine with replacements enters Active:
 * holding it grows a box from the starting machine into _machinesToReplace, and releasing it calls
 * PerformReplaceOperation. OnPress cycles the group's chosen option. _highlightedMachines and
 * _machinesToReplace are rebuilt only through ClearLastFrameSelectionHighlights, and the display
 * summary is rebuilt at the end of every UpdateActive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autonomy.Aesthetics;
using Mirror;
using Rewired;
using Steamworks;
using Beam.FMOD;
using Beam.Interaction;
using MessagePack;
using RFLib;
using Beam.Localization;
using Beam.Networking;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using FMODUnity;

public class ReplaceTool : Equipment
{
    public class ChangeState
    {
        /// <summary>
        /// The option the machines turn into; null when the machine under the crosshair is not
        /// replaceable.
        /// </summary>
        public ReplaceGroup.ReplaceOption OutputOption;

        /// <summary>
        /// Number of machines the change covers: 1 for a fresh single-machine summary, or the size
        /// of _machinesToReplace when a previous summary exists.
        /// </summary>
        public int OutputCount;

        /// <summary>
        /// How many of the option's required item the inventory holds right now.
        /// </summary>
        public int OutputInInventory;

        /// <summary>
        /// Carried over unchanged from the previous summary by UpdateSummaryOutput.
        /// </summary>
        public Dictionary<ReplaceGroup.SwapInfo, int> Input;
    }

    /// <summary>
    /// Inactive is set whenever the tool is not selected and active; UpdateActive leaves it as it
    /// leaves NotOverMachine once the tool is in use.
    /// </summary>
    public enum EState
    {
        Inactive,
        /// <summary>
        /// Set by SetMachine when the look target is null or its group lookup returns null.
        /// </summary>
        NotOverMachine,
        /// <summary>
        /// The machine's group has a FirstOption; this is the only state from which ProcessInput
        /// enters Active.
        /// </summary>
        OverValidMachine_HasReplacements,
        /// <summary>
        /// The machine has a group, but its FirstOption is null.
        /// </summary>
        OverValidMachine_NoReplacements,
        OverNonReplaceableMachine,
        /// <summary>
        /// Box selection while the special button is held; UpdateActive grows the set each frame
        /// until release.
        /// </summary>
        Active
    }

    public EState State
    {
        get => _state;
        set
        {
            // OnStateChanged runs on every assignment, even when the value is unchanged, and it
            // gets the previous value.
            var old = _state;
            _state = value;
            OnStateChanged(old);
        }
    }

    public ChangeState ChangeSummary
    {
        get => _changeSummary;
        set
        {
            // Assigning null still rebuilds the summary; UpdateSummaryOutput then builds a
            // one-machine summary.
            _changeSummary = value;
            UpdateSummaryInput();
            UpdateSummaryOutput();
        }
    }

    /// <summary>
    /// ShowUseError uses this when it gets no message but the group still has eligible options.
    /// </summary>
    public const string ERROR_NO_OPTIONS = "Not replaceable";

    /// <summary>
    /// ShowUseError uses this when it gets no message and the group has no eligible options.
    /// </summary>
    public const string ERROR_NO_OPTIONS_YET = "No available options yet";

    /// <summary>
    /// True while a ReplaceTool is the active equipment.
    /// </summary>
    public static bool IsSelected => SelectedInstance != null;

    public static bool IsSelectedAndActive => IsSelected && SelectedInstance.isActive;

    public EState _state;

    public ChangeState _changeSummary;

    public List<IStreamedMachineInstance> _highlightedMachines;

    public HashSet<GenericMachineInstanceRef> _machinesToReplace;

    /// <summary>
    /// World position where the box is anchored; set on entering Active and reset to zero when
    /// nothing valid is under the crosshair.
    /// </summary>
    public Vector3 _eraseBoxStartingVoxel;

    /// <summary>
    /// Grown with Encapsulate by each machine looked at while the box is held.
    /// </summary>
    public Bounds _boxBounds;

    public Bounds BoxBounds => _boxBounds;

    /// <summary>
    /// CanReplaceMachine accepts this machine unconditionally, whatever its group.
    /// </summary>
    public GenericMachineInstanceRef _startingMachine;

    /// <summary>
    /// Replace group id mapped to the last index OnPress picked for it; PerformReplaceOperation
    /// drops the entries whose group still resolves.
    /// </summary>
    public Dictionary<int, int> _cachedReplacedIndicesPerReplaceGroup = new Dictionary<int, int>();

    /// <summary>
    /// Frame count stamped at the end of every UpdateActive and after each replacement.
    /// </summary>
    public int _frameReplaced;

    /// <summary>
    /// True while the equipment button is held with input enabled; CancelReplaceMode does nothing
    /// while it holds.
    /// </summary>
    public bool IsHoldActive => _player.inputEnabled && _player.input.GetButton(Player.ACTION_EQUIPMENT_ONE);

    public bool ShowSelectionMenu => !_isDisabled && IsSelectedAndActive && Machine != GenericMachineInstanceRef.NULL;

    /// <summary>
    /// Prompts show only while the camera pitch stays above -15.
    /// </summary>
    public bool ShowButtonPrompts => ShowSelectionMenu && _player.localCamController.pitch > -15f;

    public bool IsOverValidMachine => State == EState.OverValidMachine_HasReplacements || State == EState.OverValidMachine_NoReplacements;

    public ReplaceGroup CurrentReplaceGroup => ReplaceGroup.GetReplacementGroup(_currentReplaceGroupId);

    public GenericMachineInstanceRef Machine { get; private set; }

    /// <summary>
    /// All belts resolve to BELT_REPLACE_GROUP, whatever their own replaceableGroupId.
    /// </summary>
    public int _currentReplaceGroupId => Machine.isBelt ? ReplaceGroup.BELT_REPLACE_GROUP : Machine.replaceableGroupId;

    /// <summary>
    /// -1 when there is no current group, or when the group has no index for Machine.
    /// </summary>
    public int SelectedReplacementIndex => CurrentReplaceGroup?.GetGroupIndex(Machine) ?? -1;

    public bool DoesBlockScrollInput => IsSelectedAndActive && SelectedReplacementIndex != -1;

    public static ReplaceTool SelectedInstance => ActiveEquipment.GetEquipment<ReplaceTool>();

    /// <summary>
    /// Options of the current group the player can pick now.
    /// </summary>
    public IEnumerable<int> EligibleIndices => CurrentReplaceGroup != null ? CurrentReplaceGroup.EligibleIndices : Enumerable.Empty<int>();

    /// <summary>
    /// How many of the option's ingredients the player lacks to replace count machines with it, of
    /// needed in all; the charge is the ingredients of the option's item, per machine.
    /// </summary>
    public static int GetMissingIngredients(ReplaceGroup.ReplaceOption option, int count, out int needed)
    {
        int missing = needed = 0;
        // A null needs list leaves both totals at 0.
        foreach (var need in option.requiredItem.needs.EmptyIfNull())
        {
            needed += need.quantity * count;
            // Only the shortfall per ingredient counts: 3 per machine, 4 machines and 10 held
            // gives 12 needed and 2 missing.
            missing += Mathf.Max(0, need.quantity * count - Inventory.instance.GetCount(need.item));
        }
        return missing;
    }

    /// <summary>
    /// Entering box mode anchors the box at the machine under the crosshair.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnStateChanged(EState old)
    {
        if (State == EState.Active && old != EState.Active && Machine != GenericMachineInstanceRef.NULL)
        {
            _startingMachine = Machine;
            _eraseBoxStartingVoxel = Machine.mrInstance.machine.transform.position;
            // A zero-size box at the anchor, so that later Encapsulate calls grow it from that one
            // point.
            _boxBounds = new Bounds(_eraseBoxStartingVoxel, Vector3.zero);
        }
    }

    /// <summary>
    /// Highlights a machine until the next ClearLastFrameSelectionHighlights; the colours are for
    /// the highlight shader.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TempHighlightSpecificPreplaced(GenericMachineInstanceRef machineRef, ColorValueHDR outline, Color tint)
    {
        if (machineRef == GenericMachineInstanceRef.NULL)
            return;

        // The list is created on first use, because ClearLastFrameSelectionHighlights sets it to
        // null.
        _highlightedMachines ??= new List<IStreamedMachineInstance>();

        // Duplicates are found through GenericInstance, so calling this each frame for the same
        // machine adds it only once.
        if (!_highlightedMachines.Exists(m => m.GenericInstance == machineRef))
            _highlightedMachines.Add(machineRef.mrInstance);
    }

    /// <summary>
    /// A machine can join the replace set when it is in the same replace group as the current one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValidReplaceMachine(GenericMachineInstanceRef current, GenericMachineInstanceRef other)
    {
        // Only other has to be replaceable; current only needs to be non-null.
        if (current == GenericMachineInstanceRef.NULL || other == GenericMachineInstanceRef.NULL || !other.IsReplaceable)
            return false;

        var currentGroup = current.isBelt ? ReplaceGroup.BELT_REPLACE_GROUP : current.replaceableGroupId;
        var otherGroup = other.isBelt ? ReplaceGroup.BELT_REPLACE_GROUP : other.replaceableGroupId;
        // Two belts with different replaceableGroupId values still match, because both map to the
        // belt group.
        return currentGroup == otherGroup;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReplacementChosen(int replacementIndex)
    {
        // OnPress calls this only after it has checked that CurrentReplaceGroup is not null.
        CurrentReplaceGroup.chosenIndex = replacementIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMachineToReplace(GenericMachineInstanceRef machineRef, bool toReplace)
    {
        // The set is created on the first add; a remove while it is null does nothing.
        if (toReplace)
            (_machinesToReplace ??= new HashSet<GenericMachineInstanceRef>()).Add(machineRef);
        else
            _machinesToReplace?.Remove(machineRef);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CancelReplaceMode ()
    {
        // Bound to multi-tap button 1 in OnUpdate; it returns the hotbar to active only when the
        // equipment button is not held.
        if(!IsHoldActive)
            PlayerHotbar.Instance.HotbarActivate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPress ()
    {
        // Nothing happens unless the tool is active and a machine is under the crosshair.
        if (!IsSelectedAndActive || !ShowSelectionMenu)
            return;

        if (CurrentReplaceGroup == null)
        {
            ShowUseError(ERROR_NO_OPTIONS);
            return;
        }

        // Asks the group for the index after the current one; the group decides how the step
        // wraps.
        var replacementIndex = CurrentReplaceGroup.GetNextGroupIndex(SelectedReplacementIndex);

        if (CurrentReplaceGroup.IsValidSelection(replacementIndex, Machine, out var validation))
        {
            ReplacementChosen(replacementIndex);
            // The pick is also cached per group, so PerformReplaceOperation can refresh those
            // groups later.
            _cachedReplacedIndicesPerReplaceGroup[_currentReplaceGroupId] = replacementIndex;
        }
        else
            ShowUseError();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        if (!_isInElevator)
        {
            // The view geometry updates every frame outside an elevator, even for a remote or
            // unselected tool.
            UpdateViewGeometry();

            if (IsSelectedAndActive)
            {
                // Eases the focal length toward 175 by 10% of the gap each frame, otherwise toward
                // 55 by 1%; starting at 55, the first 10% step gives 67.
                if (_currentReplaceGroupId == _cachedReplacedIndicesPerReplaceGroup.GetValueOrDefault(_currentReplaceGroupId, -1))
                    _player.localCamController.myCamera.focalLength = Mathf.Lerp(_player.localCamController.myCamera.focalLength, 175f, 0.1f);
                else
                    _player.localCamController.myCamera.focalLength = Mathf.Lerp(_player.localCamController.myCamera.focalLength, 55f, 0.01f);
            }

            // In one-button controller mode, each press of the equipment button re-parents the
            // multi-tap overlay under the equipment base when the equipment is on, or under the
            // equipment transform otherwise.
            if ((Beam.Utility.Controller.IsController && ControllerSettingsManager.Instance.settings.equipmentControlMode == EquipmentControlMode.ONE_BUTTON))
            {
                if (IsSelectedAndActive)
                {
                    if (_player.input.GetButtonDown(Player.ACTION_EQUIPMENT_ONE))
                        MapMultiTapControllerInput.Instance.SetParent(_player.equipment.isOn ? _player.equipment.EquipmentBasePosition : _player.equipment.transform);
                }
                else if (_player.input.GetButtonDown(Player.ACTION_EQUIPMENT_ONE))
                    MapMultiTapControllerInput.Instance.SetParent(_player.equipment.isOn ? _player.equipment.EquipmentBasePosition : _player.equipment.transform);
            }

            // Put back each frame the tool updates outside an elevator; the one added before is
            // taken off first, so the cancel handler is listening once.
            MapMultiTapControllerInput.Instance.buttons[1].onAction.RemoveListener(CancelReplaceMode);
            MapMultiTapControllerInput.Instance.buttons[1].onAction.AddListener(CancelReplaceMode);

            // Only the local player's tool runs the selection logic below, and not while the
            // character menu is open.
            if (!HasLocal)
                return;

            if (_player.IsCharacterMenuOpen)
                return;

            FrameCounter.MarkAndRunMax("Replace_Update", 4);
            UpdateActive();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMachine(GenericMachineInstanceRef machineRef)
    {
        // Highlights are cleared only when the look target changes, so the same machine keeps its
        // highlight.
        if (Machine != machineRef)
            ClearLastFrameSelectionHighlights();

        Machine = machineRef;
        var replaceGroup = CurrentReplaceGroup;

        // A null machine or a machine with no group resets the box anchor and ends in
        // NotOverMachine.
        if (Machine != machineRef || Machine == GenericMachineInstanceRef.NULL || replaceGroup == null)
        {
            State = EState.NotOverMachine;
            _startingMachine = GenericMachineInstanceRef.NULL;
            _eraseBoxStartingVoxel = Vector3.zero;
        }
        else
        {
            // An assignment that is not Active, so OnStateChanged leaves the anchor alone.
            State = replaceGroup.FirstOption != null ? EState.OverValidMachine_HasReplacements : EState.OverValidMachine_NoReplacements;
            _startingMachine = Machine;
            _boxBounds = new Bounds(_eraseBoxStartingVoxel, Vector3.zero);

            // Runs on every SetMachine call over a valid machine, and UpdateActive makes that call
            // each frame.
            for (var i = 0; i < replaceGroup.replaceOptions.Length; i++)
            {
                var option = replaceGroup.replaceOptions[i];
                option.requiredItem.FetchDisplayMesh();
                option.requiredItem.FetchDisplayMaterial();
                option.requiredItem.FetchConveyorDisplayMesh();
                option.requiredItem.FetchVoxelDisplayMesh();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateActive()
    {
        // Leaving the tool drops all highlights; because State is now Inactive, the clear leaves
        // _machinesToReplace null.
        if (!IsSelectedAndActive)
        {
            if (State != EState.Inactive)
                State = EState.Inactive;

            ClearLastFrameSelectionHighlights();
            return;
        }

        // Input is read first, so a press that sets Active this frame takes the Active branch of
        // the switch on the same frame.
        ProcessInput();

        switch (State)
        {
            case EState.Inactive:
            case EState.NotOverMachine:
                SetMachine(LookDetector.CurrentMachine);
                // Goes through the setter, so the summary is rebuilt for a single machine.
                ChangeSummary = null;

                if (State != EState.Active)
                {
                    ClearLastFrameSelectionHighlights();

                    // Only the machine under the crosshair gets the white highlight, with a
                    // zero-intensity outline.
                    if (LookDetector.CurrentMachine != GenericMachineInstanceRef.NULL)
                        TempHighlightSpecificPreplaced(LookDetector.CurrentMachine, new ColorValueHDR(Color.white, 0f), Color.white);
                }

                break;
            case EState.OverValidMachine_HasReplacements:
                SetMachine(LookDetector.CurrentMachine);
                ChangeSummary = null;

                if (State != EState.Active)
                    TempHighlightSpecificPreplaced(LookDetector.CurrentMachine, new ColorValueHDR(Color.white, 0f), Color.white);

                break;
            case EState.OverValidMachine_NoReplacements:
                SetMachine(LookDetector.CurrentMachine);
                ChangeSummary = null;

                if (State != EState.Active)
                    TempHighlightSpecificPreplaced(LookDetector.CurrentMachine, new ColorValueHDR(Color.white, 0f), Color.white);

                break;
            case EState.OverNonReplaceableMachine:
                SetMachine(LookDetector.CurrentMachine);
                ChangeSummary = null;

                if (State != EState.Active)
                    TempHighlightSpecificPreplaced(LookDetector.CurrentMachine, new ColorValueHDR(Color.white, 0f), Color.white);

                break;
            case EState.Active:
                // Box mode holds only while input is enabled and the special button is down.
                if (_player.inputEnabled && _player.input.GetButton(Player.ACTION_SPECIAL))
                {
                    if(Machine != GenericMachineInstanceRef.NULL && _startingMachine.IsValid)
                        _boxBounds.Encapsulate(LookDetector.CurrentMachine.mrInstance.machine.transform.position);

                    // The box spans from the machine now being looked at to the anchor fixed on
                    // entering Active.
                    var bounds = new VoxelBounds(LookDetector.CurrentMachine.mrInstance.machine.transform.position, _eraseBoxStartingVoxel);
                    List<IStreamedMachineInstance> highlight = new List<IStreamedMachineInstance>();

                    // Clearing resets _machinesToReplace to just Machine before the box adds to it.
                    ClearLastFrameSelectionHighlights();

                    // Tests every machine in the database on every frame the button is held.
                    foreach (var machineRef in GenericMachineInstanceRef.AllDatabaseMachineRefs)
                    {
                        // Aggregate throws on an empty set; _machinesToReplace holds at least
                        // Machine only while a machine was set when highlights were last cleared.
                        if (VoxelBounds.IntersectBounds(machineRef.mrInstance.machine.voxel, machineRef.mrInstance.machine.voxel + machineRef.mrInstance.machineInfo.size, bounds, bounds + _machinesToReplace.Select(x => x.mrInstance.machineInfo.size).Aggregate(Vector3Int.Max)) && CanReplaceMachine(machineRef))
                        {
                            // The new set replaces the highlight list wholesale below; the
                            // machines that left the box were reset by the clear above.
                            highlight.Add(machineRef.mrInstance);
                            _machinesToReplace.Add(machineRef);
                        }
                    }

                    _highlightedMachines = highlight;

                    foreach (var machine in highlight)
                    {
                        TempHighlightSpecificPreplaced(machine.GenericInstance, new ColorValueHDR(Color.red, 0f), Color.red);

                        // Forces LOD level 0 on each boxed machine.
                        machine.GenericInstance.mrInstance.streamingInstance.SetManualForceLod(0);
                    }

                }
                else
                {
                    // Reached when input is disabled or the release was not caught by
                    // ProcessInput: the box is dropped without replacing anything.
                    _startingMachine = GenericMachineInstanceRef.NULL;
                    ClearLastFrameSelectionHighlights();
                    SetState(EState.NotOverMachine);
                }

                break;
        }

        // The menu and the summary refresh after any state change, so the display matches this
        // frame's state.
        ReplaceOptionsDisplay.Instance.RefreshModMenu();

        if (Beam.Utility.Controller.IsController && UIControlSettings.i != null)
            UIControlSettings.i.UpdateSelected();

        UpdateSummaryInput();
        UpdateSummaryOutput();
        _frameReplaced = Time.frameCount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessInput()
    {
        // No transitions happen while player input is disabled.
        if (!_player.inputEnabled)
            return;

        // Pressing the special button over a machine with replacements enters box mode; releasing
        // it in box mode performs the swap on the collected set and returns to NotOverMachine.
        if (_player.input.GetButtonDown(Player.ACTION_SPECIAL) && State == EState.OverValidMachine_HasReplacements)
            State = EState.Active;
        else if (_player.input.GetButtonUp(Player.ACTION_SPECIAL) && State == EState.Active)
        {
            PerformReplaceOperation();
            SetState(EState.NotOverMachine);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSummaryOutput()
    {
        // A summary is built only with a machine, an active tool and a valid option index.
        if (Machine != GenericMachineInstanceRef.NULL && IsSelectedAndActive && SelectedReplacementIndex != -1)
        {
            // With a previous summary, OutputCount is the whole box set; without one, it is 1.
            var summary = ChangeSummary != null ?
                new ChangeState
                {
                    Input = ChangeSummary.Input,
                    OutputOption = Machine.IsReplaceable && CurrentReplaceGroup != null ? CurrentReplaceGroup.GetOption(SelectedReplacementIndex) : null,
                    OutputCount = _machinesToReplace.Count,
                    OutputInInventory = Machine.IsReplaceable && CurrentReplaceGroup != null ? Inventory.instance.GetCount(CurrentReplaceGroup.GetOption(SelectedReplacementIndex).requiredItem) : 0
                } :
                new ChangeState { OutputOption = Machine.IsReplaceable ? CurrentReplaceGroup.GetOption(SelectedReplacementIndex) : null, OutputCount = 1, OutputInInventory = Machine.IsReplaceable ? Inventory.instance.GetCount(CurrentReplaceGroup.GetOption(SelectedReplacementIndex).requiredItem) : 0 };

            // The display updates only while the tool is active.
            if (isActive)
                ReplaceOptionsDisplay.Instance.UpdateSummary(Machine, summary);
        }
        else if (isActive && Machine == GenericMachineInstanceRef.NULL)
            ReplaceOptionsDisplay.Instance.UpdateSummary(Machine, new ChangeState());
        else
            RTLogger.Log($"Inactive", Color.magenta);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSummaryInput() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetState(EState state)
    {
        // Goes through the State setter, so OnStateChanged runs.
        State = state;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearLastFrameSelectionHighlights()
    {
        // Each highlighted machine has its highlight reset and is removed from the replace set
        // before both collections are dropped.
        foreach (var highlightedMachine in _highlightedMachines.EmptyIfNull())
        {
            highlightedMachine.ResetMachineHighlight(true);
            SetMachineToReplace(highlightedMachine.GenericInstance, false);
        }

        _highlightedMachines = default;
        _machinesToReplace = default;

        // Reseeds the set with Machine alone, so a box pass always starts from the machine under
        // the crosshair.
        if (State != EState.Inactive && Machine != GenericMachineInstanceRef.NULL)
            _machinesToReplace = new HashSet<GenericMachineInstanceRef> { Machine };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanReplaceMachine(GenericMachineInstanceRef machineRef)
    {
        // The starting machine always passes; any other machine must share Machine's replace
        // group.
        if (_startingMachine != machineRef)
        {
            if (IsValidReplaceMachine(Machine, machineRef))
                return true;
        }
        else
            return true;

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowUseError(string errorMessage = default)
    {
        // Refreshes the group's index cache first, so EligibleIndices reflects the current
        // inventory when the message is chosen.
        CurrentReplaceGroup?.RefreshIndicesCache();

        // Quits before any UI or sound when no ReplaceTool is the active equipment.
        if (ActiveEquipment.GetEquipment<ReplaceTool>() == null)
            return;

        Inventory.instance.InventoryDisplay.CannotMenuUse();
        var replaceOptionsDisplay = ReplaceOptionsDisplay.Instance;
        if(replaceOptionsDisplay != null)
            replaceOptionsDisplay.Error(errorMessage == null ? !EligibleIndices.Any() ? ERROR_NO_OPTIONS_YET : ERROR_NO_OPTIONS : errorMessage);
        AudioEmitter.Play(SystemAudioDefinition.InventoryFail, Player.WorldPosition);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void PerformReplaceOperation()
    {
        // The index is read once, before the group caches are refreshed below.
        var replacementIndex = SelectedReplacementIndex;
        var selection = CurrentReplaceGroup.GetOption(replacementIndex);

        // Stops before anything is taken when the required item could not be added to the
        // inventory.
        if (!Inventory.instance.CanAddItemWithoutStub(selection.requiredItem))
        {
            InventoryDisplay.instance.InventoryIsFull();
            return;
        }

        // Stops, with the use error, when the player can't pay the charge; nothing is taken then.
        if (GetMissingIngredients(selection, _machinesToReplace.Count, out _) > 0)
        {
            ShowUseError();
            return;
        }

        var needs = selection.requiredItem.needs;

        if (needs != null)
            for (var i = 0; i < needs.Count; i++)
            {
                var costItem = needs[i];
                // Each listed item is taken once per replaced machine, with the quantity
                // multiplied by the set size: 3 units for 4 machines gives 12.
                Inventory.instance.RemoveItemWithoutStub(costItem.item, costItem.quantity * _machinesToReplace.Count, this);
                Achievements.TriggerAchievementEvent(new ItemUpgradedEvent(costItem.item, costItem.quantity * _machinesToReplace.Count));
            }

        // Copies the keys first, because entries are removed while the loop runs; entries whose
        // group no longer resolves stay.
        foreach (var id in _cachedReplacedIndicesPerReplaceGroup.Keys.ToList())
        {
            var otherReplaceGroup = ReplaceGroup.GetReplacementGroup(id);

            if (otherReplaceGroup == null)
                continue;

            _cachedReplacedIndicesPerReplaceGroup.Remove(id);
            otherReplaceGroup.RefreshIndicesCache();
        }

        foreach (var machine in _machinesToReplace)
        {
            // Each machine gets a new instance for the chosen option, carrying over the old one's
            // base instance data.
            var newInstance = CurrentReplaceGroup.CreateReplacingInstance(replacementIndex, machine);
            newInstance.ApplyInstanceData<ItemInstanceBaseData>(machine.ToInstanceData<ItemInstanceBaseData>());
            newInstance.streamingInstance.Restream();
        }

        _frameReplaced = Time.frameCount;
        InventoryDisplay.instance.InventoryChanged();
        InventoryDisplay.instance.InventoryStackChanged();
        CurrentCraftingOption = null;
        // Re-reads the look target, so State drops out of Active here; ProcessInput then sets
        // NotOverMachine.
        SetMachine(LookDetector.CurrentMachine);
        Player.i.localController.refresh = true;
        ReplaceOptionsDisplay.Instance.RefreshModMenu();
    }
}
