using NaughtyAttributes;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Zone keyed by a tag string; the enter, exit and late-start overrides do nothing here.
/// </summary>
public class PlayerTriggerZone : TriggerZone
{
    [Header("Player Trigger Zone Settings")]
    [TriggerZoneTag]
    [SerializeField]
    public string zoneTag;

    public override void LateStart()
    {

    }

    public override void OnPlayerEnter()
    {

    }

    public override void OnPlayerExit()
    {

    }
}
