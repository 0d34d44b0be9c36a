using System.Collections.Generic;
using PropStreaming;
using UnityEngine;

/// <summary>
/// The scanner's progress: which scannables (or, in bypass mode, ore groups) are being scanned,
/// how far along each is (0 to 1) and which are done. IsAssigned tells whether a saved record was
/// assigned to it.
/// </summary>
public static class ECProgress
{
    public static bool IsAssigned;

    public static bool IsScannedBypass;

    static readonly Dictionary<ScannableData, float> progress = new Dictionary<ScannableData, float>();
    static readonly HashSet<ScannableData> scanning = new HashSet<ScannableData>();
    static readonly HashSet<ScannableData> scanned = new HashSet<ScannableData>();
    static readonly HashSet<ResourceOreGroup> groupsScanning = new HashSet<ResourceOreGroup>();
    static readonly HashSet<ResourceOreGroup> groupsScanned = new HashSet<ResourceOreGroup>();

    public static void SaveEmpty()
    {
        progress.Clear();
        scanning.Clear();
        scanned.Clear();
        groupsScanning.Clear();
        groupsScanned.Clear();
    }

    public static bool IsScanningInProgress(ScannableData data) => scanning.Contains(data);

    public static bool IsScanningInProgress(ResourceOreGroup group) => groupsScanning.Contains(group);

    public static bool HasScanned(ScannableData data) => scanned.Contains(data);

    public static bool HasScannedOreGroup(ResourceOreGroup group) => groupsScanned.Contains(group);

    public static void StartScanning(InstanceLookup lookup, ScannableData data) => scanning.Add(data);

    public static void StartScanningOreGroup(ResourceOreGroup group) => groupsScanning.Add(group);

    public static void StopScanning(ScannableData data) => scanning.Remove(data);

    public static void StopScanningOreGroup(ResourceOreGroup group) => groupsScanning.Remove(group);

    // Advances a scan under way (of the scannable or of its group) by dt seconds of its scan time;
    // at full progress the scannable, and in bypass mode its group, count as scanned.
    public static void UpdateProgress(ScannableData data, float dt)
    {
        bool byGroup = IsScannedBypass && IsScanningInProgress(data.oreGroup);
        if (!IsScanningInProgress(data) && !byGroup)
            return;

        progress[data] = Mathf.Min(1f, GetProgress(data) + dt / data.scanTime);
        if (progress[data] < 1f)
            return;

        StopScanning(data);
        scanned.Add(data);
        if (byGroup)
        {
            StopScanningOreGroup(data.oreGroup);
            groupsScanned.Add(data.oreGroup);
        }
    }

    public static float GetProgress(ScannableData data) => progress.TryGetValue(data, out var value) ? value : 0f;

    // Whole percent.
    public static string GetProgressText(ScannableData data) => Mathf.FloorToInt(GetProgress(data) * 100f).ToString();
}
