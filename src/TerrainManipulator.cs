/*
 * A terrain gun with six modes, each a TerrainManipulatorMode object; currentManipulatorMode hands
 * aiming, use and sizes to the current one. Each frame OnUpdate takes number-key mode picks, lets
 * the server check overheat, and keeps the controller listeners bound. For the local player it
 * then handles special input, starts or stops use by voxelcasting along the aim, calls the mode's
 * OnUse, spins the gears and cools down. UseHeat adds heat and drains coolant, HandleOverheat
 * trips at capacity, GradualCooldown bleeds heat over time, and SearchForCoolant spends an
 * inventory coolant to reset. Every mode change goes through SetCurrentMode, which refuses locked
 * modes and refreshes the controller overlays.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirror;
using Beam.FMOD;
using Rewired;
using Steamworks;
using Beam.Networking;
using RFLib;
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public partial class TerrainManipulator : Equipment
{
    public const int MOLE_DIG_STRENGTH = 3;

    public TerrainManipulator.Mode _currentMode;

    public Mode currentMode => _currentMode;

    /// <summary>
    /// Indexes _modes by the enum value, so the array order and the Mode enum order must stay the
    /// same (Add 0 through SlopedTunnel 5).
    /// </summary>
    public TerrainManipulatorMode currentManipulatorMode => _modes[(int)currentMode];

    [SerializeField] public Animator gunAnimator;

    [Space(10)]
    [SerializeField] public List<Gear> gears;

    [Space(10)]
    public TerrainManipulator_AddMode addMode;

    public TerrainManipulator_SubtractMode subtractMode;

    public TerrainManipulator_FlattenMode flattenMode;

    public TerrainManipulator_TunnelMode tunnelMode;

    public TerrainManipulator_SlopedTunnelMode slopedTunnelMode;

    public TerrainManipulator_FillMode fillMode;

    /// <summary>
    /// Coolant units spent per second while not overheated; each unit takes 1/rate seconds, so 2
    /// gives 0.5 s.
    /// </summary>
    [SerializeField] public float cooldownRate;

    /// <summary>
    /// Rate used while overheated; 0 or less falls back to 60 seconds times the
    /// Heat_Cooldown_Time_Multi stat.
    /// </summary>
    [SerializeField] public float overheatedCooldownRate;

    /// <summary>
    /// Searched in list order by SearchForCoolant; Start appends the static coolants not already
    /// listed.
    /// </summary>
    [SerializeField] public List<ResourceInfo> coolantTypes;

    [Header("Audio")]
    [SerializeField] public StudioEventEmitter moleHeldAudio;

    [SerializeField] public StudioEventEmitter moleOverheatingAudio;

    public bool prevIsUsing;

    public bool isUsing;

    public bool tempIsUsing;

    /// <summary>
    /// When set at Start, every mode built there gets its default size.
    /// </summary>
    public bool firstUse;

    /// <summary>
    /// Runs from 100, set when a coolant is consumed, down to 0; UseHeat floors it at 0.
    /// </summary>
    public int _coolantRemaining;

    /// <summary>
    /// Index into coolantTypes of the last coolant consumed.
    /// </summary>
    public int _coolantType;

    public int maxHeatCapacity => _stats.Query(StatType.MoleHeatCapacity);

    /// <summary>
    /// Grows only while coolant remains and the gun is not overheated; GradualCooldown spends it in
    /// whole steps.
    /// </summary>
    public float cooldownTimer;

    public float fractionCoolantRemaining => _coolantRemaining / 100f;

    public int coolantType => _coolantType;

    public int _heatUsed;

    /// <summary>
    /// Heat as a whole percentage of capacity: 30 heat of 120 gives 25.
    /// </summary>
    public int pctHeatUsed => (int)Mathf.LerpUnclamped(0f, 100f, _heatUsed / (float)maxHeatCapacity);

    public bool _isOverheated;

    public bool isOverheated => _isOverheated;

    public bool _isOn;

    public float currentSlowDownSpeed;

    public float currentSpeed;

    public override bool isActive => isOn || isUsing;

    public bool isOn => _isOn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
        // With shared sizes, Add and Subtract take their options from the static resource list;
        // otherwise they take five fixed sizes.
        if (_sharedSize)
        {
            var definition = Statics.TerrainManipulatorResources;

            void PopulateOptions(TerrainManipulatorMode mode)
            {
                mode.dimensionsOptions = new List<TerrainManipulatorMode.DimensionOption>();

                // One option per resource, in list order; with firstUse the first one becomes the
                // current size.
                foreach (var resourceInfo in definition)
                {
                    mode.dimensionsOptions.Add(new TerrainManipulatorMode.DimensionOption
                    {
                        namedSprite = resourceInfo.namedSprite,
                        dimensions = resourceInfo.dimension
                    });
                }

                if (firstUse)
                    mode.SetCurrentDimensions(mode.dimensionsOptions[0].dimensions);
            }

            PopulateOptions(addMode);
            PopulateOptions(subtractMode);
        }
        else
        {
            // Only Add and Subtract are given options here; the other modes keep whatever they
            // were configured with.
            addMode.dimensionsOptions = new List<TerrainManipulatorMode.DimensionOption>
            {
                new() { namedSprite = new NamedSprite { id = Statics.AddToVoxelId_1x4, sprite = Statics.AddToVoxelIcon_1x4 }, dimensions = new Vector3Int(1, 4, 1) },
                new() { namedSprite = new NamedSprite { id = Statics.AddToVoxelId_4x1, sprite = Statics.AddToVoxelIcon_4x1 }, dimensions = new Vector3Int(4, 1, 4) },
                new() { namedSprite = new NamedSprite { id = Statics.AddToVoxelId_2x2, sprite = Statics.AddToVoxelIcon_2x2 }, dimensions = new Vector3Int(2, 2, 2) },
                new() { namedSprite = new NamedSprite { id = Statics.AddToVoxelId_4x4, sprite = Statics.AddToVoxelIcon_4x4 }, dimensions = new Vector3Int(4, 4, 4) },
                new() { namedSprite = new NamedSprite { id = Statics.AddToVoxelId_9x9, sprite = Statics.AddToVoxelIcon_9x9 }, dimensions = new Vector3Int(9, 9, 9) }
            };

            subtractMode.dimensionsOptions = new List<TerrainManipulatorMode.DimensionOption>
            {
                new() { namedSprite = new NamedSprite { id = Statics.RemoveVoxelId_1x4, sprite = Statics.RemoveVoxelIcon_1x4 }, dimensions = new Vector3Int(1, 4, 1) },
                new() { namedSprite = new NamedSprite { id = Statics.RemoveVoxelId_4x1, sprite = Statics.RemoveVoxelIcon_4x1 }, dimensions = new Vector3Int(4, 1, 4) },
                new() { namedSprite = new NamedSprite { id = Statics.RemoveVoxelId_2x2, sprite = Statics.RemoveVoxelIcon_2x2 }, dimensions = new Vector3Int(2, 2, 2) },
                new() { namedSprite = new NamedSprite { id = Statics.RemoveVoxelId_4x4, sprite = Statics.RemoveVoxelIcon_4x4 }, dimensions = new Vector3Int(4, 4, 4) },
                new() { namedSprite = new NamedSprite { id = Statics.RemoveVoxelId_9x9, sprite = Statics.RemoveVoxelIcon_9x9 }, dimensions = new Vector3Int(9, 9, 9) }
            };

            if (firstUse)
            {
                addMode.SetCurrentDimensions(new Vector3Int(2, 2, 2));
                subtractMode.SetCurrentDimensions(new Vector3Int(2, 2, 2));
            }
        }

        // Each static coolant is appended only once, and its icon is copied into its named sprite.
        foreach (var resourceInfo in Statics.TerrainManipulatorCoolants)
        {
            if (!coolantTypes.Contains(resourceInfo))
            {
                coolantTypes.Add(resourceInfo);
                resourceInfo.namedSprite.sprite = resourceInfo.Icon;
            }
        }

        // Reading _modes also links each mode back to this manipulator.
        foreach (var mode in _modes)
            mode.Setup();

        if (_player.isLocalPlayer)
        {
            if (!Beam.Utility.Controller.IsController)
            {
                // For local non-controller players, the size icons use point filtering.
                addMode.dimensionsOptions.ForEach(option => option.namedSprite.sprite.texture.filterMode = FilterMode.Point);
                subtractMode.dimensionsOptions.ForEach(option => option.namedSprite.sprite.texture.filterMode = FilterMode.Point);
                flattenMode.dimensionsOptions.ForEach(option => option.namedSprite.sprite.texture.filterMode = FilterMode.Point);
                tunnelMode.dimensionsOptions.ForEach(option => option.namedSprite.sprite.texture.filterMode = FilterMode.Point);
                fillMode.dimensionsOptions.ForEach(option => option.namedSprite.sprite.texture.filterMode = FilterMode.Point);
            }
        }

        // Goes through the unlock check: a locked saved mode leaves _currentMode unchanged, and no
        // mode setup runs.
        SetCurrentMode(_currentMode);
        base.Start();
        moleHeldAudio.EventReference = moleHeldAudio.EventReference;
        // Each event is started and then paused at once, so the event instance exists but stays
        // silent.
        moleHeldAudio.Play();
        moleHeldAudio.EventInstance.setPaused(true);
        moleOverheatingAudio.EventReference = moleOverheatingAudio.EventReference;
        moleOverheatingAudio.Play();
        moleOverheatingAudio.EventInstance.setPaused(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Refresh()
    {
        // The stats are reset first, so the unlock checks and overlay colours below read the
        // player's current stats.
        _stats = Statics.PlayerStats;

        // The first upgrade entry for the mode decides it; a mode with no entry counts as locked.
        bool IsModeUnlocked(TerrainManipulator.Mode mode)
        {
            var upgrades = BaseTerrainManipulatorData.instance.terrainMaterialUpgrades;

            for (var i = 0; i < upgrades.Count; i++)
            {
                var upgrade = upgrades[i];

                if (upgrade.type == mode)
                    return _stats.HasResource(upgrade.resource);
            }

            return false;
        }

        // Inventory-mode tools skip the mode walk and the overlays, but still handle the
        // mode-change button below.
        if (!_isInventoryMode)
        {
            // Walks the modes from last to first, keeping the current mode while it is unlocked,
            // falling back to a lower one when it is locked, or moving to an unlocked higher one; at
            // index 0 it ends on Add.
            for (var i = _modes.Length - 1; i >= 0; i--)
            {
                if (_modes[i].type == _currentMode && IsModeUnlocked(_currentMode))
                    break;

                // Example: current Tunnel locked, Fill and SlopedTunnel locked: index 5 and 4 do
                // nothing, index 3 matches but is locked, and index 2 moves the gun to Flatten.
                if (!IsModeUnlocked(_currentMode) && _modes[i].type < _currentMode)
                {
                    _currentMode = _modes[i].type;
                    break;
                }

                // An unlocked current mode can still move up: with SlopedTunnel unlocked, index 5
                // is checked first and wins.
                if (_modes[i].type > _currentMode && IsModeUnlocked(_modes[i].type))
                {
                    _currentMode = _modes[i].type;

                    if (_player.photonView.IsMine)
                        _player.equipment.helmetLight.UpdateMode(true);

                    break;
                }

                if (i == 0)
                {
                    _currentMode = TerrainManipulator.Mode.Add;

                    if (_player.photonView.IsMine)
                        _player.equipment.helmetLight.UpdateMode(true);
                }
            }

            // A remote player's copy stops here, before the controller overlays and the
            // mode-change input.
            if (!_player.isLocalPlayer)
                return;

            if (Beam.Utility.Controller.IsController)
            {
                MapMultiTapControllerInput.Instance.hasAlternatingStates = true;
                MapMultiTapControllerInput.Instance.SetStateCount(currentManipulatorMode.dimensionsOptions.Count);

                var options = currentManipulatorMode.dimensionsOptions;

                for (var i = 0; i < options.Count; i++)
                {
                    var option = options[i];

                    // Size options map to multi-tap buttons from index 2 up; state data is created
                    // when missing.
                    if (MapMultiTapControllerInput.Instance.buttons[i + 2].stateData == null)
                        MapMultiTapControllerInput.Instance.buttons[i + 2].stateData = new MultiTapControllerButton.StateData();

                    var state = MapMultiTapControllerInput.Instance.buttons[i + 2].stateData;
                    state.hasOverlaySprite = true;

                    // An owned size shows its icon; a size not owned shows it only in the editor,
                    // and the generic unknown icon elsewhere.
                    if (_stats.HasResource(BaseTerrainManipulatorData.GetResourceInfo(currentMode, option.namedSprite)))
                    {
                        state.overlayColor = Color.white;
                        state.overlaySprite = option.namedSprite.sprite;
                    }
                    else
                    {
                        if (Application.isEditor)
                        {
                            state.overlayColor = Color.white;
                            state.overlaySprite = option.namedSprite.sprite;
                        }
                        else
                        {
                            state.overlayColor = Color.white;
                            state.overlaySprite = Statics.GenericUnknownItemIcon;
                        }
                    }
                }

                // One listener: the one a refresh or an earlier change added goes first.
                MapMultiTapControllerInput.Instance.onStateChange.RemoveListener(SetCurrentMode);
                MapMultiTapControllerInput.Instance.onStateChange.AddListener(SetCurrentMode);
            }
            else
                PlayerHotbar.Instance.UpdateStats();
        }

        // Steps the enumerator once more and applies the mode it lands on.
        void UseLocal(IEnumerator<Mode> enumerator)
        {
            if (!enumerator.MoveNext())
                enumerator.Reset();

            SetCurrentMode(enumerator.Current);
        }

        var input = _player.input;

        // The change-mode button cycles modes forward, or backward while the alternate button is
        // held.
        if (input.GetButtonDown(Player.ACTION_MOLE_CHANGE_MODE))
        {
            if (_player.input.GetButton(Player.ACTION_MOLE_DOWN_ALTERNATE))
            {
                var modesEnumerator = _modes.Select(m => m.type).Reverse().Concat(_modes.Select(m => m.type).Reverse()).GetEnumerator();
                // The modes go round twice, so the step after the last is the first; the search
                // starts on the first mode, not on the default Current.
                modesEnumerator.MoveNext();
                while (modesEnumerator.Current != CurrentModeType)
                    modesEnumerator.MoveNext();

                UseLocal(modesEnumerator);
            }
            else
            {
                var modesEnumerator = _modes.Select(m => m.type).Concat(_modes.Select(m => m.type)).GetEnumerator();
                modesEnumerator.MoveNext();
                while (modesEnumerator.Current != CurrentModeType)
                    modesEnumerator.MoveNext();

                UseLocal(modesEnumerator);
            }
        }
    }

    #region OnUpdate

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        if (_isInElevator)
            return;

        // Stored once per frame for the gear and cooldown steps below.
        deltaTime = Time.deltaTime;

        if (isLocalPlayer && !Beam.Utility.Controller.IsController)
        {
            // Keys 1 to 6 select the modes in enum order; a locked mode is ignored by
            // SetCurrentMode.
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SetCurrentMode(Mode.Add);
            else if (Input.GetKeyDown(KeyCode.Alpha2))
                SetCurrentMode(Mode.Subtract);
            else if (Input.GetKeyDown(KeyCode.Alpha3))
                SetCurrentMode(Mode.Flatten);
            else if (Input.GetKeyDown(KeyCode.Alpha4))
                SetCurrentMode(Mode.Tunnel);
            else if (Input.GetKeyDown(KeyCode.Alpha5))
                SetCurrentMode(Mode.Fill);
            else if (Input.GetKeyDown(KeyCode.Alpha6))
                SetCurrentMode(Mode.SlopedTunnel);
        }

        // Only the server decides when the gun overheats.
        if (IsServer)
            HandleOverheat();

        if ((Beam.Utility.Controller.IsController && ControllerSettingsManager.Instance.settings.equipmentControlMode == EquipmentControlMode.ONE_BUTTON) && HasLocal)
        {
            // In one-button controller mode each frame puts the listeners back once, not again.
            MapMultiTapControllerInput.Instance.buttons[0].onAction.RemoveListener(Use);
            MapMultiTapControllerInput.Instance.buttons[0].onAction.AddListener(Use);

            MapMultiTapControllerInput.Instance.buttons[1].onAction.RemoveListener(StopUsing);
            MapMultiTapControllerInput.Instance.buttons[1].onAction.AddListener(StopUsing);
        }

        if (!HasLocal)
            return;

        // ProcessSpecialInput runs only on frames where the gun is on, input is enabled and the
        // equipment button went down; a true result keeps the state from being pushed.
        if (isOn && _player.inputEnabled && _player.input.GetButtonDown(Player.ACTION_EQUIPMENT_ONE) && !ProcessSpecialInput())
            controller.PushState(mode, null);

        // With the character menu open, the gears, the cooldown and use all pause.
        if (_player.IsCharacterMenuOpen)
            return;

        UpdateGears(deltaTime, isUsing, false);
        GradualCooldown(deltaTime);

        if (isOn && !_player.input.GetButton(Player.ACTION_SPECIAL))
        {
            // Use follows the aim: a voxelcast from the gun along the flatten mode's aiming
            // direction starts use on a hit and stops it on a miss.
            tempIsUsing = currentManipulatorMode.Voxelcast(transform.position, flattenMode.aimingTransform.forward, out _, out _);

            // Holding the duplicate equipment button keeps the current use state.
            if (tempIsUsing != isUsing && !_player.input.GetButton(Player.ACTION_EQUIPMENT_ONE_DUPLICATE))
            {
                if(tempIsUsing)
                    Use();
                else
                    StopUsing();
            }
        }

        // prevIsUsing lets the mode tell the first frame of use from the ones after it.
        if (isUsing)
            currentManipulatorMode.OnUse(prevIsUsing, this);
        else if (_player.velocity.magnitude > 0.5f && _player.motor.isOnGround)
        {
            MoleController.i.SetLargeCam(0.5f);
            MoleController.i.setSlowSpeed = true;

            if (MoleCamController.i.kinematicSlidingTimer < 0.0)
                _player.activeController.refresh = true;

            AdvGizmo.DrawLine(_player.lookDetector.ray.origin, currentManipulatorMode.aimTarget.position, Color.cyan);
            // A lerp factor of 15*dt closes about a quarter of the gap per frame at 60 fps.
            transform.position = Vector3.Lerp(transform.position, flattenMode.aimTarget.position, 15f * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(flattenMode.aimingTransform.forward), 15f * Time.deltaTime);
        }

        prevIsUsing = isUsing;

        // Animator gear state: 9 while overheated, otherwise the mode index plus one, so Tunnel
        // gives 4.
        var gunState = isOverheated ? 9 : (int)_currentMode + 1;
        gunAnimator.SetInteger("GearState", gunState);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Overheat()
    {
        _isOverheated = true;
        isUsing = false;
        StopUsing();
        _isOn = false;
        // isUsing and _isOn are both false now, so isActive becomes false.
        State = EState.PreUse;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SearchForCoolant()
    {
        var result = default(ResourceInfo);

        foreach (var coolantType in coolantTypes)
        {
            // Takes the first coolant, in list order, that is in stock and that ConsumeResource
            // accepts.
            if (Inventory.instance.GetCount(coolantType.item) > 0 && Inventory.instance.ConsumeResource(coolantType.item))
            {
                result = coolantType.item;
                break;
            }
        }

        if (result != null)
        {
            // A successful search clears the overheat, refills coolant to 100, and zeroes heat.
            _isOverheated = false;
            _coolantRemaining = 100;
            _coolantType = coolantTypes.FindIndex(info => info.item == result);
            _heatUsed = 0;
            Achievements.TriggerAchievementEvent(new ItemConsumedEvent(result, 1));
            return true;
        }
        else
            return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UseHeat(int voxelsModified)
    {
        // Godmode neither heats the gun nor drains its coolant.
        if (_player.godmode)
            return;

        // Each modified voxel costs one coolant and one heat: 30 voxels take 100 coolant to 70 and
        // add 30 heat.
        _coolantRemaining -= voxelsModified;
        _heatUsed += voxelsModified;

        if (_coolantRemaining < 0)
            _coolantRemaining = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GradualCooldown(float dt)
    {
        if (_coolantRemaining > 0 && !_isOverheated)
            cooldownTimer += dt;

        // Overheated uses 1/overheatedCooldownRate, or the 60 s fallback; otherwise
        // 1/cooldownRate.
        var timeToCooldown = isOverheated ? overheatedCooldownRate > 0 ? 1f / overheatedCooldownRate : 60f * _stats.Query(StatType.Heat_Cooldown_Time_Multi) : 1f / cooldownRate;

        // Several steps can run in one frame: 1.3 s on the timer at 0.5 s per step gives two steps
        // and leaves 0.3 s.
        while (cooldownTimer > timeToCooldown)
        {
            _coolantRemaining -= 1;
            // Heat drops by its share of the remaining coolant, rounded up; 50 heat with 10
            // coolant left removes 5. The last unit of coolant removes all that is left.
            _heatUsed -= Mathf.CeilToInt(_heatUsed / (1f * Mathf.Max(1, _coolantRemaining)));

            if (isOverheated)
            {
                // Overheated with the coolant gone: another coolant is tried; if there is none,
                // coolant and heat are both zeroed.
                if (_coolantRemaining <= 0)
                {
                    if (!SearchForCoolant())
                    {
                        _coolantRemaining = 0;
                        _heatUsed = 0;
                    }
                }
            }

            cooldownTimer -= timeToCooldown;
        }
    }

    #endregion OnUpdate

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Use()
    {
        // Does nothing while overheated or switched off.
        if (isOverheated || !isOn)
            return;

        isUsing = true;

        // Mobile or mobile-control players off a controller hear a press sound.
        if ((Application.isMobilePlatform || _player.prefGlobal.GetSetting<bool>("mobileControls")) && !Beam.Utility.Controller.IsController)
            FMODUnity.RuntimeManager.PlayOneShot(AudioSystemEntity.EMPTY_BUTTON);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopUsing()
    {
        isUsing = false;
        // The mode is told to stop even if it was not in use.
        currentManipulatorMode.OnStopUsing();

        if (Application.isMobilePlatform || _player.prefGlobal.GetSetting<bool>("mobileControls"))
            FMODUnity.RuntimeManager.PlayOneShot(AudioSystemEntity.UNPRESS_BUTTON);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsModeUnlocked(Mode newMode)
    {
        // Without terrain data loaded, every mode counts as locked.
        if (BaseTerrainManipulatorData.instance == null)
            return false;

        var upgrades = BaseTerrainManipulatorData.instance.terrainMaterialUpgrades;

        for (var i = 0; i < upgrades.Count; i++)
        {
            var upgrade = upgrades[i];

            if (upgrade.type == newMode)
                return Statics.PlayerStats.HasResource(upgrade.resource);
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCurrentMode(Mode newMode)
    {
        // Locked modes are ignored silently, leaving the current mode as it was.
        if (!IsModeUnlocked(newMode))
            return;

        _currentMode = newMode;

        if (_player.photonView.IsMine)
            _player.equipment.helmetLight.UpdateMode(true);

        for (var gearIndex = 0; gearIndex < gears.Count; gearIndex++)
        {
            var gear = gears[gearIndex];
            // Odd gears turn at 1; even gears get 0.1 plus Random.value, a value in [0.1, 1.1].
            gear.speedMultiplier = gearIndex % 2 == 1 ? 1f : 0.1f + Random.value;
        }

        // The local player gets one multi-tap state per size option, with the same overlay rules
        // as Refresh.
        if (_player.isLocalPlayer)
        {
            if (Beam.Utility.Controller.IsController)
            {
                MapMultiTapControllerInput.Instance.hasAlternatingStates = true;
                MapMultiTapControllerInput.Instance.SetStateCount(currentManipulatorMode.dimensionsOptions.Count);

                var options = currentManipulatorMode.dimensionsOptions;

                for (var i = 0; i < options.Count; i++)
                {
                    var option = options[i];

                    if (MapMultiTapControllerInput.Instance.buttons[i + 2].stateData == null)
                        MapMultiTapControllerInput.Instance.buttons[i + 2].stateData = new MultiTapControllerButton.StateData();

                    var state = MapMultiTapControllerInput.Instance.buttons[i + 2].stateData;
                    state.hasOverlaySprite = true;

                    if (_stats.HasResource(BaseTerrainManipulatorData.GetResourceInfo(currentMode, option.namedSprite)))
                    {
                        state.overlayColor = Color.white;
                        state.overlaySprite = option.namedSprite.sprite;
                    }
                    else
                    {
                        if (Application.isEditor)
                        {
                            state.overlayColor = Color.white;
                            state.overlaySprite = option.namedSprite.sprite;
                        }
                        else
                        {
                            state.overlayColor = Color.white;
                            state.overlaySprite = Statics.GenericUnknownItemIcon;
                        }
                    }
                }

                MapMultiTapControllerInput.Instance.onStateChange.RemoveListener(SetCurrentMode);
                MapMultiTapControllerInput.Instance.onStateChange.AddListener(SetCurrentMode);
            }
        }
        else
        {
            // Other players' copies on a controller show a single state for the mode's current
            // size, tinted red when the size isn't owned.
            if (Beam.Utility.Controller.IsController)
            {
                MapMultiTapControllerInput.Instance.hasAlternatingStates = false;
                MapMultiTapControllerInput.Instance.SetStateCount(1);

                var option = newMode switch
                {
                    Mode.Add => addMode.options.CurrentOption,
                    Mode.Subtract => subtractMode.options.CurrentOption,
                    Mode.Flatten => flattenMode.options.CurrentOption,
                    Mode.Tunnel => tunnelMode.options.CurrentOption,
                    Mode.SlopedTunnel => slopedTunnelMode.options.CurrentOption,
                    _ => fillMode.options.CurrentOption
                };

                var state = MapMultiTapControllerInput.Instance.buttons[2].stateData;
                state.hasOverlaySprite = true;

                if (_stats.HasResource(BaseTerrainManipulatorData.GetResourceInfo(currentMode, option.value)))
                {
                    state.overlayColor = Color.white;
                    state.overlaySprite = option.value.sprite;
                }
                else
                {
                    state.overlayColor = Color.red;
                    state.overlaySprite = option.value.sprite;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ProcessSpecialInput()
    {
        // Overheated: only a coolant search happens, and false is returned, so OnUpdate still
        // pushes the state.
        if (isOverheated)
            SearchForCoolant();
        else if (isOn && _player.input.GetButtonDown(Player.ACTION_SPECIAL) && !_player.autoRotateThisFrame)
        {
            // The helmet light is switched temporarily off when it is active, unless a controller
            // has no category selected.
            if (_player.equipment.helmetLight.equippedHelmetLight.IsActive && (!Beam.Utility.Controller.IsController || (UIControlSettings.i != null && UIControlSettings.i.hasCategorySelected)))
                _player.equipment.helmetLight.ConvertToTempOff();

            // Missing terrain data, or a size larger than the voxel grid, uses up the press
            // without changing the size.
            if (BaseTerrainManipulatorData.instance == null || currentManipulatorMode.currentDimensions.ExceedsGrid(_player.voxelManager.dimensions))
                return true;

            var currentSizeOption = new TerrainManipulatorMode.DimensionOption { dimensions = currentManipulatorMode.currentDimensions };
            var sizeOptions = currentManipulatorMode.GetValidSizeOptions();
            var index = sizeOptions.FindIndex(item => item.dimensions == currentSizeOption.dimensions);
            var currentOption = sizeOptions.FirstOrDefault(item => item.dimensions == currentSizeOption.dimensions);

            // A current size that isn't among the options is left unchanged.
            if (index == -1 || currentOption == null)
                return true;

            int indexIntoSizeOptions;
            TerrainManipulatorMode.DimensionOption sizeOption;

            // Steps one size forward, or backward while the alternate button is held, wrapping to
            // the other end until a different option is found; a single option stays.
            do
            {
                // With the sizes 1x4, 4x1, 2x2, 4x4 and 9x9, going forward from 9x9 at index 4
                // reads index 5, gets null and falls back to index 0, 1x4.
                indexIntoSizeOptions = index + (_player.input.GetButton(Player.ACTION_MOLE_DOWN_ALTERNATE) ? -1 : 1);
                sizeOption = sizeOptions.ElementAtOrDefault(indexIntoSizeOptions);
                sizeOption ??= sizeOptions.ElementAtOrDefault(_player.input.GetButton(Player.ACTION_MOLE_DOWN_ALTERNATE) ? sizeOptions.Count - 1 : 0);
                index = indexIntoSizeOptions;
            }
            while ((sizeOption == null || sizeOption == currentOption) && sizeOptions.Count > 1);

            // Option lists come back from GetValidSizeOptions as the mode's own list, so the new
            // size is always one of its options.
            currentManipulatorMode.SetCurrentDimensions(sizeOption.dimensions);

            if (_player.isLocalPlayer)
            {
                var options = currentManipulatorMode.dimensionsOptions;

                for (var i = 0; i < options.Count; i++)
                {
                    var option = options[i];

                    if (MapMultiTapControllerInput.Instance.buttons[i + 2].stateData == null)
                        MapMultiTapControllerInput.Instance.buttons[i + 2].stateData = new MultiTapControllerButton.StateData();

                    var state = MapMultiTapControllerInput.Instance.buttons[i + 2].stateData;
                    state.hasOverlaySprite = true;

                    if (_stats.HasResource(BaseTerrainManipulatorData.GetResourceInfo(currentMode, option.namedSprite)))
                    {
                        state.overlayColor = Color.white;
                        state.overlaySprite = option.namedSprite.sprite;
                    }
                    else
                    {
                        if (Application.isEditor)
                        {
                            state.overlayColor = Color.white;
                            state.overlaySprite = option.namedSprite.sprite;
                        }
                        else
                        {
                            state.overlayColor = Color.white;
                            state.overlaySprite = Statics.GenericUnknownItemIcon;
                        }
                    }
                }

                MapMultiTapControllerInput.Instance.onStateChange.RemoveListener(SetCurrentMode);
                MapMultiTapControllerInput.Instance.onStateChange.AddListener(SetCurrentMode);
            }

            // A size step always uses up the press.
            return true;
        }
        else if (_player.input.GetButtonDown(Player.ACTION_MOLE_CHANGE_MODE))
        {
            if (_player.input.GetButton(Player.ACTION_MOLE_DOWN_ALTERNATE))
            {
                // Skips past the current mode, going round once, so MoveNext lands on the next one.
                var modesEnumerator = _modes.Select(m => m.type).Reverse().Concat(_modes.Select(m => m.type).Reverse()).SkipWhile(mode => mode != CurrentModeType).Skip(1).GetEnumerator();
                if (!modesEnumerator.MoveNext())
                    modesEnumerator.Reset();

                SetCurrentMode(modesEnumerator.Current);
            }
            else
            {
                var modesEnumerator = _modes.Select(m => m.type).Concat(_modes.Select(m => m.type)).SkipWhile(mode => mode != CurrentModeType).Skip(1).GetEnumerator();
                if (!modesEnumerator.MoveNext())
                    modesEnumerator.Reset();

                SetCurrentMode(modesEnumerator.Current);
            }

            // A mode change also uses up the press.
            return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        State = EState.Idle;
        _isOn = true;

        // Each mode is told about the switch-on, before the ghost state carries the last glove IK
        // data and pose.
        for (var i = 0; i < _modes.Length; i++)
            _modes[i].OnTurnOn();

        var payload = new MoleState
        {
            gloveIKData = _prevGloveIKData,
            pose = _player.localEquipmentPose
        };

        controller.PushGhostState(mode, payload);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        isUsing = false;
        // StopUsing runs even when the gun is idle, so the current mode always gets OnStopUsing.
        StopUsing();
        _isOn = false;
        State = EState.PreUse;
        // A null payload clears the ghost state pushed by TurnOn.
        controller.PushGhostState(mode, null);
        MoleController.i.setSlowSpeed = true;

        for (var i = 0; i < _modes.Length; i++)
            _modes[i].OnTurnOff();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateGears(float dt, bool inUse, bool affectingVoxels)
    {
        // In Fill, Flatten and SlopedTunnel, the gears follow walking: the slow-down factor eases
        // toward ten times the player's speed (2 m/s gives 20), and the speed stays at 100.
        if (currentManipulatorMode.type == TerrainManipulator.Mode.Fill || currentManipulatorMode.type == TerrainManipulator.Mode.Flatten || currentManipulatorMode.type == TerrainManipulator.Mode.SlopedTunnel)
        {
            currentSlowDownSpeed = Mathf.Lerp(currentSlowDownSpeed, _player.velocity.magnitude * 10f, dt);
            currentSpeed = 100f;
        }
        else
        {
            currentSlowDownSpeed = 100f;
            // The step is clamped to [0.0001, 0.01] s, so a long frame can't jump the gear speed.
            var safeDt = Mathf.Clamp(dt, 0.0001f, 0.01f);
            var targetSpeed = inUse ? currentManipulatorMode.gearInUseSpeed : currentManipulatorMode.gearIdleSpeed;

            // While digging, the target blends toward the rock-destroying speed by the mode's
            // progress; a progress of 0.5 lands halfway.
            if (affectingVoxels)
                targetSpeed = Mathf.Lerp(targetSpeed, currentManipulatorMode.gearDestroyingRockSpeed, currentManipulatorMode.currentProgress);

            if (!Mathf.Approximately(currentSpeed, targetSpeed))
            {
                // Example: speed 0, target 10, step 0.01, acceleration 200: the step is
                // 200*0.01=2, within the ±10 bound, so the speed becomes 2.
                var delta = (targetSpeed - currentSpeed) / safeDt;
                delta = Mathf.Sign(delta) * Mathf.Clamp(Mathf.Abs(delta), 0f, Mathf.Abs(targetSpeed - currentSpeed) / safeDt);
                var accel = Mathf.Sign(delta - currentSpeed) > 0 ? currentManipulatorMode.gearBaseAcceleration : currentManipulatorMode.gearBaseDeceleration;
                var diff = Mathf.Clamp(accel * safeDt, -Mathf.Abs(currentSpeed - (delta * safeDt)), Mathf.Abs(currentSpeed - (delta * safeDt)));
                currentSpeed += diff;
            }
        }

        for (var gearIndex = 0; gearIndex < gears.Count; gearIndex++)
        {
            var gear = gears[gearIndex];
            var transformAxis = gear.axis switch
            {
                Gear.Axis.X => transform.right,
                Gear.Axis.Y => transform.up,
                Gear.Axis.Z => transform.forward,
                Gear.Axis.negX => -transform.right,
                Gear.Axis.negY => -transform.up,
                Gear.Axis.negZ => -transform.forward,
                _ => throw new System.ArgumentOutOfRangeException()
            };

            // Multiplying by the multiplier's own sign uses its absolute value, so only gear index
            // parity sets direction.
            var gearSpeedMultiplierDirection = gear.speedMultiplier >= 0 ? 1f : -1f;
            // Odd-index gears turn positive and even ones negative; speed 100, slow-down 100,
            // multiplier 1 and dt 0.016 give 160 degrees in a frame.
            gear.transform.Rotate(transformAxis, currentSpeed * currentSlowDownSpeed * gear.speedMultiplier * gearSpeedMultiplierDirection * dt * (gearIndex % 2 == 1 ? 1f : -1f));
        }
    }

    #region Members used by the modes

    /// <summary>
    /// The modes in Mode order, each pointed back at this manipulator.
    /// </summary>
    public TerrainManipulatorMode[] _modes
    {
        get
        {
            // Built once on first read; anything reading a mode's _terrainManipulator before the
            // first read of _modes sees null.
            if (_modesInOrder == null)
            {
                _modesInOrder = new TerrainManipulatorMode[] { addMode, subtractMode, flattenMode, tunnelMode, fillMode, slopedTunnelMode };

                foreach (var mode in _modesInOrder)
                    mode._terrainManipulator = this;
            }

            return _modesInOrder;
        }
    }

    /// <summary>
    /// Not serialized, so every loaded instance rebuilds the array and the back-links.
    /// </summary>
    [System.NonSerialized] public TerrainManipulatorMode[] _modesInOrder;

    public Mode CurrentModeType => _currentMode;

    public PlayerEquipment equipment => _player.equipment;

    /// <summary>
    /// The player's view: the tunnel mode aims along it.
    /// </summary>
    public Transform _look;

    /// <summary>
    /// Where the view last met the terrain, just inside its surface.
    /// </summary>
    public Vector3 _lastAimTarget
    {
        get
        {
            // A hit at (3,5,2) with an upward normal gives (3,4.5,2); a miss, or no view
            // transform, keeps the last hit.
            if (_look != null && currentManipulatorMode.Voxelcast(_look.position, _look.forward, out var hitPos, out var normal))
                _lastAimHit = hitPos - normal * 0.5f;

            return _lastAimHit;
        }
    }

    public Vector3 _lastAimHit;

    /// <summary>
    /// The current mode's range, so it changes with the mode.
    /// </summary>
    public float maxRange => currentManipulatorMode.range;

    public enum AimLockMode { None, Lock }

    public AimLockMode currentLockMode;

    public bool lockInput;

    /// <summary>
    /// Size of the tunnel mode's box in terrain units.
    /// </summary>
    public int currentShapeSize = 1;

    /// <summary>
    /// The terrain the modes change.
    /// </summary>
    public TerrainMap terrainMap;

    /// <summary>
    /// The machine the dug material is recorded for; data holds its use records by index.
    /// </summary>
    public class TargetMachine
    {
        public MonoBehaviour machine;

        public Dictionary<int, GeneralMachineData> data = new Dictionary<int, GeneralMachineData>();
    }

    public TargetMachine currentMachine = new TargetMachine();

    public int generalMachineDataIndex;

    public float miningEnergyPerRightClickFrame;

    public float miningSpeedPerSecond;

    public float miningSuccessTimer;

    public float miningEnergyTimer;

    public float shakeStrength;

    public float shakeDuration;

    public float shakeFrequency;

    /// <summary>
    /// Set from Time.time, so a shake's elapsed time is measured from here.
    /// </summary>
    public float shakeStartTime;

    /// <summary>
    /// Starts a camera shake; the camera reads these values.
    /// </summary>
    public void ShakeCamera(float strength, float duration, float frequency)
    {
        shakeStrength = strength;
        shakeDuration = duration;
        shakeFrequency = frequency;
        shakeStartTime = Time.time;
    }

    public class ActionMapSet
    {
        public List<string> maps = new List<string> { "FirstPerson" };

        /// <summary>
        /// Returns the name when it is in the list, otherwise null: "FirstPerson" returns itself.
        /// </summary>
        public string GetActionMap(string name) => maps.Contains(name) ? name : null;
    }

    /// <summary>
    /// The player's input action maps: the active one and the ones there are.
    /// </summary>
    public class PlayerInputState
    {
        public ActionMapSet actions = new ActionMapSet();

        public string CurrentActionMap = "FirstPerson";
    }

    public PlayerInputState playerInput = new PlayerInputState();

    public class SaveData
    {
        /// <summary>
        /// Keyed by name.
        /// </summary>
        public Dictionary<string, bool> unlocks = new Dictionary<string, bool>();
    }

    public SaveData saveData = new SaveData();

    public class MaterialAppearance
    {
        public Material blueHologramMaterial;
    }

    public MaterialAppearance materialAppearance = new MaterialAppearance();

    public static class Easing
    {
        /// <summary>
        /// Smooth-steps value within [min, max]: slow near both ends, fast in the middle.
        /// </summary>
        public static float Ease(float value, float min, float max)
        {
            // Returns a value in [min, max], not a fraction: 2.5 in [0, 10] gives t=0.25, smoothed
            // to 0.15625, so 1.5625; min not below max returns min.
            var t = max > min ? Mathf.Clamp((value - min) / (max - min), 0f, 1f) : 0f;
            return Mathf.Lerp(min, max, t * t * (3f - 2f * t));
        }
    }

    /// <summary>
    /// Overheats the gun once the heat used reaches the capacity.
    /// </summary>
    public void HandleOverheat()
    {
        // A capacity of 0 or less never overheats; 120 heat on a capacity of 120 trips it.
        if (!_isOverheated && maxHeatCapacity > 0 && _heatUsed >= maxHeatCapacity)
            Overheat();
    }

    #endregion

    [System.Serializable]
    public class Gear
    {
        public enum Axis { X, Y, Z, negX, negY, negZ }

        public Transform transform;

        public Axis axis;

        public float numTeeth;

        /// <summary>
        /// Set by SetCurrentMode; only its absolute value affects speed.
        /// </summary>
        public float speedMultiplier;
    }

    /// <summary>
    /// The order has to match _modes and keys 1 to 6; the animator state is the value plus one.
    /// </summary>
    public enum Mode { Add, Subtract, Flatten, Tunnel, Fill, SlopedTunnel }

    public struct CoordDir
    {
        public enum Direction { front, back, left, right, up, down }

        public Vector3Int coord;

        public Direction dir;

        // Axis of the face (0 x, 1 y, 2 z), as TerrainMap.GetVoxelCoordFacePosition takes it.
        public int faceIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CoordDir(Vector3Int coord, Direction dir)
        {
            this.coord = coord;
            this.dir = dir;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetPosition()
        {
            // The centre of the named face, half a unit from the voxel's coordinate: (2,0,1)
            // facing up gives (2,0.5,1).
            return dir switch
            {
                Direction.front => coord + Vector3.forward * 0.5f,
                Direction.back => coord + Vector3.back * 0.5f,
                Direction.left => coord + Vector3.left * 0.5f,
                Direction.right => coord + Vector3.right * 0.5f,
                Direction.up => coord + Vector3.up * 0.5f,
                Direction.down => coord + Vector3.down * 0.5f,
                _ => throw new System.ArgumentOutOfRangeException()
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Quaternion GetRotation()
        {
            // Faces out along the face's normal; front is +z and right is +x.
            return dir switch
            {
                Direction.front => Quaternion.LookRotation(Vector3.forward),
                Direction.back => Quaternion.LookRotation(Vector3.back),
                Direction.left => Quaternion.LookRotation(Vector3.left),
                Direction.right => Quaternion.LookRotation(Vector3.right),
                Direction.up => Quaternion.LookRotation(Vector3.up),
                Direction.down => Quaternion.LookRotation(Vector3.down),
                _ => throw new System.ArgumentOutOfRangeException()
            };
        }
    }
}
