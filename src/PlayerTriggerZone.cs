using NaughtyAttributes;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Zone keyed by a tag string; it tells the quest system when the player enters and leaves it.
/// </summary>
public class PlayerTriggerZone : TriggerZone
{
    [Header("Player Trigger Zone Settings")]
    [TriggerZoneTag]
    [SerializeField]
    public string zoneTag;

    public override void LateStart()
    {
        PlayerQuestSystem.instance.RegisterTriggerZone(zoneTag, this);
    }

    public override void OnPlayerEnter()
    {
        PlayerQuestSystem.instance.OnEnterTriggerZone(zoneTag);
    }

    public override void OnPlayerExit()
    {
        PlayerQuestSystem.instance.OnExitTriggerZone(zoneTag);
    }
}
