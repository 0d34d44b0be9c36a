using UnityEngine;

/// <summary>
/// An object in the world the scanner can scan; id is the key kept in MachineSlots.scanned once
/// scanned.
/// </summary>
public class ScanTarget : MonoBehaviour
{
    public string id;

    [SerializeField]
    public float _scanDuration;

    public virtual float scanDuration => _scanDuration;

    public virtual bool alreadyScanned => MachineSlots.scanned.Contains(id);
}
