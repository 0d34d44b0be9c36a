/*
 * Scans props for resource data while switched on. The equipment button toggles isUsing; each
 * frame CheckForScannable finds a scannable prop under the crosshair within range, and Scan
 * advances that prop's progress in ECProgress, driving a fill bar, percentage text, a fading mask
 * and a progress sound. When the target is lost, Scan fades the HUD out and stops the scan on the
 * previous frame's target. The fade keeps running until the mask reaches zero. In bypass mode,
 * progress is tracked per ore group instead of per prop. On the server, Start checks
 * ECProgress.IsAssigned and saves empty progress when it is not set.
 */
using System.Runtime.CompilerServices;
using Autonomy;
using CGT;
using Mirror;
using Beam.FMOD;
using Beam.Players.Diagnostics;
using FMOD.Studio;
using RFLib;
using Beam.Localization;
using Autonomy.PostProcessing;
using Autonomy.PropStreaming;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scanner : Equipment
{
    /// <summary>
    /// Zero means not set: range reads StatType.DuvalRange once on first use and keeps it.
    /// </summary>
    [SerializeField] public float _range;

    public bool prevIsUsing;

    public bool isUsing;

    /// <summary>
    /// Holds the flipped value of isUsing for one button press.
    /// </summary>
    public bool tempIsUsing;

    public ScannableData targetScannable;

    public PropStreaming.InstanceLookup targetLookup;

    /// <summary>
    /// The previous frame's target, kept so that Scan can stop the scan it started once the target
    /// is gone.
    /// </summary>
    public ScannableData prevTargetScannable;

    public PropStreaming.InstanceLookup prevTargetLookup;

    [Header("In World HUD")] [SerializeField] public TextMeshProUGUI progressText;

    [SerializeField] public Image fillBar;

    [SerializeField] public CanvasGroup mask;

    [Header("Audio")] [SerializeField] public FMODAudioSource scannerActive;

    [SerializeField] public FMODAudioSource scannerProgress;

    /// <summary>
    /// Parameter of the progress sound, fed the target's progress each scanning frame.
    /// </summary>
    public PARAMETER_ID scannerIncrementId;

    public float range
    {
        get
        {
            if (_range == 0.0)
                _range = _stats.Query(StatType.DuvalRange);

            return _range;
        }
    }

    /// <summary>
    /// In bypass mode, the target counts as scanned when its ore group is; otherwise when the
    /// scannable itself is.
    /// </summary>
    public bool hasScannableTarget => ECProgress.IsScannedBypass ? ECProgress.HasScannedOreGroup(targetScannable.oreGroup) : ECProgress.HasScanned(targetScannable);

    /// <summary>
    /// PreUse and InUse count as active even while the scanner is off.
    /// </summary>
    public override bool isActive => isOn || State == EState.PreUse || State == EState.InUse;

    public bool _isOn;

    public bool isOn => _isOn;

    public bool wasScanningTarget;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
        if (IsServer)
        {
            // On the server, an unset flag means progress is wiped with SaveEmpty; a set flag is
            // consumed by clearing it.
            if (!ECProgress.IsAssigned)
            {
                _player.Message("server restarted - scanned Ore unavailable");
                ECProgress.SaveEmpty();
            }
            else
                ECProgress.IsAssigned = false;
        }

        // Only clients reach the HUD and audio setup and base.Start.
        if(!IsClient)
            return;

        fillBar.fillAmount = 0f;
        mask.alpha = 0f;
        scannerActive.LoadEvent(AudioSystemEntity.SCANNER_ACTIVE);
        scannerActive.Play();
        base.Start();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (scannerActive.IsPlaying())
            scannerActive.Stop();

        if (scannerProgress.IsPlaying())
            scannerProgress.Stop();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        if (!_isInElevator)
        {
            UpdateViewGeometry();

            if (!_player.inputEnabled)
                return;

            if (!HasLocal)
                return;

            // The local owner clears the assigned flag on every update.
            if (ECProgress.IsAssigned)
                ECProgress.IsAssigned = false;

            if (isOn && _player.input.GetButtonDown(Player.ACTION_EQUIPMENT_ONE))
            {
                // Each press flips isUsing, going through Use or StopUsing.
                tempIsUsing = !isUsing;

                if (tempIsUsing == isUsing)
                    return;

                if (tempIsUsing)
                    Use();
                else
                    StopUsing();
            }

            // When nothing is found, only targetScannable is cleared; targetLookup keeps the last
            // prop.
            if (isUsing && CheckForScannable(out var scanData, out var target))
            {
                targetScannable = scanData;
                targetLookup = target;
            }
            else
                targetScannable = null;

            Scan(targetLookup, targetScannable, isUsing);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Scan(PropStreaming.InstanceLookup lookup, ScannableData scanData, bool isScanning)
    {
        // Once a target is seen, the fade branch below keeps running until the mask alpha reaches
        // 0.
        if (scanData)
            wasScanningTarget = true;

        if (wasScanningTarget)
        {
            if (isScanning && scanData)
            {
                if (ECProgress.IsScannedBypass)
                {
                    // Bypass mode starts one scan per ore group; otherwise one scan per prop.
                    // Neither restarts a finished or running scan.
                    if (!ECProgress.HasScannedOreGroup(scanData.oreGroup) && !ECProgress.IsScanningInProgress(scanData.oreGroup))
                        ECProgress.StartScanningOreGroup(scanData.oreGroup);
                }
                else if (!ECProgress.HasScanned(scanData) && !ECProgress.IsScanningInProgress(scanData))
                    ECProgress.StartScanning(lookup, scanData);

                ECProgress.UpdateProgress(scanData, Time.deltaTime);
                fillBar.fillAmount = ECProgress.GetProgress(scanData);
                progressText.text = scanData.Name + " : " + ECProgress.GetProgressText(scanData) + "%";
                // Adds dt/0.25 per frame, so the HUD fades in over 0.25 s: at 60 fps each frame
                // adds about 0.067.
                mask.alpha += Time.deltaTime / 0.25f;

                if (!scannerProgress.IsPlaying())
                {
                    scannerProgress.LoadEvent(AudioSystemEntity.SCANNER_PROGRESS);
                    scannerProgress.Play();
                }
                scannerProgress.GetInstance().setParameterByID(scannerIncrementId, ECProgress.GetProgress(scanData));
            }
            else
            {
                // Fades out at the same 0.25 s rate.
                mask.alpha -= Time.deltaTime / 0.25f;

                fillBar.fillAmount = 0f;

                // Stops the scan left running on the previous frame's target, by group or by prop
                // depending on the mode.
                if (prevTargetScannable)
                {
                    if (ECProgress.IsScannedBypass)
                    {
                        if (ECProgress.IsScanningInProgress(prevTargetScannable.oreGroup))
                            ECProgress.StopScanningOreGroup(prevTargetScannable.oreGroup);
                    }
                    else if (ECProgress.IsScanningInProgress(prevTargetScannable))
                        ECProgress.StopScanning(prevTargetScannable);
                }

                if (prevTargetLookup != null && ECProgress.IsScannedBypass)
                    ECProgress.StopScanningOreGroup(prevTargetLookup.scannableData.oreGroup);

                // The fade is complete, so the next frame without a target goes to the bypass
                // clean-up branch instead.
                if (mask.alpha <= 0.0)
                    wasScanningTarget = false;

                scannerProgress.Stop();
            }
        }
        else if (ECProgress.IsScannedBypass)
        {
            // In bypass mode, when no target was seen recently, every ore group still scanning is
            // stopped.
            foreach (var oreGroup in ResourceOreGroup.All)
            {
                if (ECProgress.IsScanningInProgress(oreGroup))
                    ECProgress.StopScanningOreGroup(oreGroup);
            }
        }

        // Kept for the next frame's stop logic.
        prevTargetLookup = lookup;
        prevTargetScannable = scanData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckForScannable(out ScannableData scanData, out PropStreaming.InstanceLookup lookup)
    {
        if (LookDetector.Hit.collider)
        {
            var handle = InstanceHandleUtility.TryGetAsInstanceSegment(LookDetector.Hit.collider);

            // The collider must map to a streamed instance segment whose lookup has scannable data
            // and lies within range of the scanner's position.
            if (handle.isValid && PropStreamingUtility.TryGetLookup(handle, out lookup) && lookup.scannableData && lookup.DistanceToScanner(transform.position) < range)
            {
                scanData = lookup.scannableData;
                return true;
            }
        }

        // A miss clears both outputs.
        lookup = default;
        scanData = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Use() => isUsing = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopUsing()
    {
        isUsing = false;
        progressText.text = "";
        // The bar is set to full on stopping; the next Scan without a target sets it back to 0.
        fillBar.fillAmount = 1f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        State = EState.Idle;
        _isOn = true;

        if (!scannerActive.IsPlaying())
            scannerActive.Play();

        ECLocalPayload payload;

        // In controller side-by-side view, the payload frees the hands, using the child transforms
        // named after equippedHandL and equippedHandR, and passes that to the player.
        if (Beam.Utility.Controller.IsController && PlayerViewController.HasInstance && PlayerViewController.i.mode == PlayerViewController.Mode.SIDE_BY_SIDE)
        {
            payload = new ECLocalPayload(_player.localEquipmentPose).OnDuetTurnedHandsFree(transform.FindChildRecursive(nameof(equippedHandL)), transform.FindChildRecursive(nameof(equippedHandR)));
            payload.propagateToPlayer = true;
        }
        else
            payload = new ECLocalPayload(_player.localEquipmentPose);

        controller.PushGhostState(mode, payload);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        _isOn = false;
        // Idle, which isActive does not count, so the scanner turned off is no longer active.
        State = EState.Idle;

        if(scannerActive.IsPlaying())
            scannerActive.Stop();

        if(scannerProgress.IsPlaying())
            scannerProgress.Stop();
    }
}
